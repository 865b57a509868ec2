using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace CopyCompany
{
    /// <summary>
    /// An application descriptor (Descriptors\PgmIDPgmVer.xml): its options, the commands run in
    /// file order, the views they name and the views that hold transactions.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [XmlRoot("application")]
    public class CopyApplication
    {
        public CopyApplication()
        {
            Selector = "";
            Name = "";
            Options = new List<ApplicationOption>();
            Commands = new List<CopyCommand>();
            Views = new List<CopyView>();
            TransactionViews = new List<CopyView>();
            InactiveViews = new Dictionary<string, List<InactiveRecord>>();
            _chosenOptions = new List<ApplicationOption>();
        }

        /// <summary>
        /// The options ticked in the tree; the descriptor's options only give the tree's defaults.
        /// </summary>
        private readonly List<ApplicationOption> _chosenOptions;

        [XmlElement(ElementName = "selector")]
        public string Selector { get; set; }

        [XmlElement(ElementName = "name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "options")]
        public List<ApplicationOption> Options { get; set; }

        [XmlElement(ElementName = "commands")]
        public List<CopyCommand> Commands { get; set; }

        [XmlElement(ElementName = "views")]
        public List<CopyView> Views { get; set; }

        [XmlElement(ElementName = "transactionviews")]
        public List<CopyView> TransactionViews { get; set; }

        /// <summary>
        /// View name to the inactive records gathered by the copy, set inactive in a second pass.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, List<InactiveRecord>> InactiveViews { get; private set; }

        public CopyView GetView(string name)
        {
            foreach (var view in Views)
                if (view.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase))
                    return view;
            return null;
        }

        public ApplicationOption GetOption(string name)
        {
            foreach (var option in _chosenOptions)
                if (option.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase))
                    return option;
            return null;
        }

        /// <summary>
        /// Records an option ticked in the tree, so that GetOption finds it checked.
        /// </summary>
        public void AddOption(string name, string text)
        {
            _chosenOptions.Add(new ApplicationOption { Name = name, Description = text, Checked = CheckState.Checked });
        }

        public void AddInactiveRecord(CopyView view)
        {
            if (!InactiveViews.ContainsKey(view.Name))
                InactiveViews.Add(view.Name, new List<InactiveRecord>());
            InactiveViews[view.Name].Add(new InactiveRecord(view));
        }

        public void ClearInactiveRecords()
        {
            InactiveViews.Clear();
        }
    }
}
