/*
 * Declares COM interop types for an application object and a database link, plus the enumerations
 * their members use. Each type carries TypeIdentifier, so the runtime treats it as equivalent to
 * the same type from the registered type library: interfaces match by their Guid, enums by the
 * scope GUID and name in the attribute. A link exposes its session, company and active application
 * and opens views by ID through OpenView. It brackets changes with the three transaction methods,
 * each handing back a transaction level through an out parameter.
 */
namespace AccpacCOMAPI {
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Being ComImport, the interface has no managed bodies; calls go to the underlying COM object,
    /// and each DispId must match the type library's dispatch ID for late-bound calls to resolve.
    /// </summary>
    [Guid("B5C56173-9214-11D3-9FBC-00C04F815D63")]
    [ComImport()]
    [TypeIdentifier()]
    public interface IAccpacApplication {
        
        // DispID: 4
        [DispId(4)]
        string PgmID {
            // The BStr marshalling turns the returned COM string into a managed string, so callers
            // never free native memory themselves.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(4)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        // DispID: 5
        [DispId(5)]
        short DataLevel {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(5)]
            get;
        }
        
        // DispID: 6
        [DispId(6)]
        string PgmVer {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(6)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        // DispID: 7
        [DispId(7)]
        string Selector {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(7)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        // DispID: 9
        [DispId(9)]
        bool IsInstalled {
            // Exposes only getters, so nothing in this interface can change the application
            // object's state.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(9)]
            get;
        }
    }
    
    /// <summary>
    /// Each method returns an int result and passes its real output through out parameters;
    /// OpenView, for example, fills ppView with the view named by ViewID.
    /// </summary>
    [Guid("DFF32BD3-AA35-11D2-9B9C-00104B71EB3F")]
    [ComImport()]
    [TypeIdentifier()]
    public interface IAccpacDBLink {
        
        // DispID: 1610743808
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743808)]
        void Close();
        
        // DispID: 1
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        int OpenView(
            [In()]
            [MarshalAs(UnmanagedType.BStr)]
            string ViewID, 
            [MarshalAs(UnmanagedType.Interface)]
            out AccpacView ppView);
        
        // DispID: 4
        [DispId(4)]
        AccpacSession Session { 
            // Interface marshalling wraps the returned COM pointer in a runtime callable wrapper
            // typed as AccpacSession.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(4)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        // DispID: 5
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        int TransactionBegin(out int pTransLevel);
        
        // DispID: 6
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        int TransactionCommit(out int pTransLevel);
        
        // DispID: 8
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        int TransactionRollback(out int pTransLevel);
        
        // DispID: 9
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AccpacActiveApp GetActiveApp();
        
        // DispID: 10
        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AccpacCompany GetCompany();
    }
    
    /// <summary>
    /// The scope GUID and identifier string must match the type library exactly; changing either
    /// one breaks equivalence with the library's enum.
    /// </summary>
    [TypeIdentifier("4e5368a1-a652-11d2-9b94-00104b71eb3f", "AccpacCOMAPI.tagDBLinkFlagsEnum")]
    public enum tagDBLinkFlagsEnum {
        
        /// <summary>
        /// As zero, this member can't be found with a bitwise test, so compare it for equality
        /// instead.
        /// </summary>
        DBLINK_FLG_READWRITE = 0,
        
        DBLINK_FLG_READONLY = 1,
        
        DBLINK_FLG_READUNCOMMITTED = 2,
    }
    
    [TypeIdentifier("4e5368a1-a652-11d2-9b94-00104b71eb3f", "AccpacCOMAPI.tagDBLinkTypeEnum")]
    public enum tagDBLinkTypeEnum {
        
        DBLINK_SYSTEM = 0,
        
        DBLINK_COMPANY = 1,
    }
    
    /// <summary>
    /// Values run from 0 to 4 with no gaps, so any other integer cast to this type has no name.
    /// </summary>
    [TypeIdentifier("4e5368a1-a652-11d2-9b94-00104b71eb3f", "AccpacCOMAPI.tagErrorPriority")]
    public enum tagErrorPriority {
        
        ERRPRI_SEVERROR = 0,
        
        ERRPRI_MESSAGE = 1,
        
        ERRPRI_WARNING = 2,
        
        ERRPRI_ERROR = 3,
        
        ERRPRI_SECURITY = 4,
    }
    
    /// <summary>
    /// Values are distinct powers of two, so they can be combined: FLD_EDITABLE | FLD_KEY gives 12,
    /// and each bit can still be tested on its own.
    /// </summary>
    [TypeIdentifier("4e5368a1-a652-11d2-9b94-00104b71eb3f", "AccpacCOMAPI.tagFieldAttributeEnum")]
    public enum tagFieldAttributeEnum {
        
        FLD_CHANGED = 1,
        
        FLD_ENABLED = 2,
        
        FLD_EDITABLE = 4,
        
        FLD_KEY = 8,
        
        FLD_CALCULATE = 16,
        
        FLD_TYPE = 32,
        
        FLD_PRESENTATION = 64,
        
        FLD_REQUIRED = 128,
        
        FLD_CHECKEDITABLE = 256,
    }
    
    [TypeIdentifier("4e5368a1-a652-11d2-9b94-00104b71eb3f", "AccpacCOMAPI.tagFieldPresentationTypeEnum")]
    public enum tagFieldPresentationTypeEnum {
        
        FLD_PRESENTS_NONE = 32,
        
        FLD_PRESENTS_LIST = 76,
        
        FLD_PRESENTS_MASK = 77,
    }
    
    [TypeIdentifier("4e5368a1-a652-11d2-9b94-00104b71eb3f", "AccpacCOMAPI.tagFieldTypeEnum")]
    public enum tagFieldTypeEnum {
        
        FLD_CHAR = 1,
        
        FLD_BYTE = 2,
        
        FLD_DATE = 3,
        
        FLD_TIME = 4,
        
        FLD_REAL = 5,
        
        FLD_DECIMAL = 6,
        
        FLD_INT = 7,
        
        FLD_LONG = 8,
        
        FLD_BOOL = 9,
    }
    
    /// <summary>
    /// Success is zero and the failures are negative, so a result below zero marks any failure
    /// listed here.
    /// </summary>
    [TypeIdentifier("4e5368a1-a652-11d2-9b94-00104b71eb3f", "AccpacCOMAPI.tagLicenseStatus")]
    public enum tagLicenseStatus {
        
        LICENSE_OK = 0,
        
        LICENSE_NOTFOUND = -1,
        
        LICENSE_EXPIRED = -2,
    }
    
    [TypeIdentifier("4e5368a1-a652-11d2-9b94-00104b71eb3f", "AccpacCOMAPI.tagSystemAccessEnum")]
    public enum tagSystemAccessEnum {
        
        VIEW_SYSACCS_NORMAL = 0,
        
        VIEW_SYSACCS_IMPORT = 1,
        
        VIEW_SYSACCS_EXPORT = 2,
        
        VIEW_SYSACCS_INTEGRITY_CHECK = 3,
        
        VIEW_SYSACCS_MACRO = 4,
        
        VIEW_SYSACCS_ACTIVATION = 5,
        
        VIEW_SYSACCS_CONVERSION = 6,
        
        VIEW_SYSACCS_FINDER = 7,
        
        /// <summary>
        /// No member has value 8 or 9; casting either yields an unnamed value.
        /// </summary>
        VIEW_SYSACCS_POSTING = 10,
    }
}
