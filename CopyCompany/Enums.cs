/*
 * Declares three enumerations with explicit values starting at zero; casting a raw integer maps
 * straight to a member, for example 2 cast to _Mode gives Client.
 */
namespace CopyCompany {
    public enum _LeapIndicator {
        
        NoWarning = 0,
        
        LastMinute61 = 1,
        
        LastMinute59 = 2,
        
        Alarm = 3,
    }

    public enum _Stratum {
        
        Unspecified = 0,
        
        PrimaryReference = 1,
        
        SecondaryReference = 2,
        
        /// <summary>
        /// Values above 3 have no member in this enum.
        /// </summary>
        Reserved = 3,
    }

    public enum _Mode {
        
        SymmetricActive = 0,
        
        SymmetricPassive = 1,
        
        Client = 2,
        
        Server = 3,
        
        Broadcast = 4,
        
        Unknown = 5,
    }
}
