using System;
using System.IO;
using System.Reflection;

namespace CopyCompany
{
	/// <summary>
	/// Product, title, copyright and build of this program, read from the attributes of the
	/// executing assembly.
	/// </summary>
	internal static class Helper
	{
		#region Properties

		/// <summary>
		/// Product name (AssemblyProduct), empty when the attribute is missing.
		/// </summary>
		public static string AssemblyProduct
		{
			get
			{
				var attribute = GetAttribute<AssemblyProductAttribute>();
				return (attribute == null) ? string.Empty : attribute.Product;
			}
		}

		/// <summary>
		/// Title (AssemblyTitle); the file name of the assembly when the attribute is missing or empty.
		/// </summary>
		public static string AssemblyTitle
		{
			get
			{
				var attribute = GetAttribute<AssemblyTitleAttribute>();
				if (attribute != null && !String.IsNullOrEmpty(attribute.Title))
				{
					return attribute.Title;
				}
				return Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
			}
		}

		/// <summary>
		/// Copyright notice (AssemblyCopyright), empty when the attribute is missing.
		/// </summary>
		public static string AssemblyCopyright
		{
			get
			{
				var attribute = GetAttribute<AssemblyCopyrightAttribute>();
				return (attribute == null) ? string.Empty : attribute.Copyright;
			}
		}

		/// <summary>
		/// Version and build date as shown in the About box and the licence dialog.
		/// </summary>
		public static string BuildNumber
		{
			get
			{
				return String.Format("Build {0} ({1:yyyy-MM-dd})", Assembly.GetExecutingAssembly().GetName().Version, BuildDate);
			}
		}

		/// <summary>
		/// Date and time of the build, from the version numbers the compiler generates for
		/// AssemblyVersion("x.y.*"): build = days since 1 January 2000, revision = seconds
		/// since midnight divided by two.
		/// </summary>
		public static DateTime BuildDate
		{
			get
			{
				Version version = Assembly.GetExecutingAssembly().GetName().Version;
				return new DateTime(2000, 1, 1).AddDays(version.Build).AddSeconds(version.Revision * 2);
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// First attribute of the given type on the executing assembly, or null.
		/// </summary>
		private static T GetAttribute<T>() where T : Attribute
		{
			object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(T), false);
			return (attributes.Length == 0) ? null : (T)attributes[0];
		}

		#endregion
	}
}
