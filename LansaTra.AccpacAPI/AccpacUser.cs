/*
 * Plain data holder for one user account: identity, contact, role and login-method fields, account
 * flags, allowed weekdays and hours, password and lock history, and counters, all as public fields
 * with no behaviour.
 */
using System;

namespace LansaTra.AccpacAPI
{
	public class AccpacUser
	{
    public string UserId;
    public string UserName;
    public AccpacUserAccountType AccountType;
    public AccpacUserAccountStatus AccountStatus;
    public string LanguageId;
    public string PhoneNumber;
    public string Email1;
    public string Email2;
    public int Role;
    public bool ReceiveEmail;
    public string Domain;
    public string WindowsUserId;
    public AccpacUserAuthenticationMethod AuthenticationMethod;
    
    public bool AccountIsRestricted;
    public bool AccountIsLocked;
    public bool AccountIsDisabled;
    public bool UserCannotChangePassword;
    public bool PasswordNeverExpires;
    public bool UserMustChangePassword;
  
    public bool MondayAllowed;
    public bool TuesdayAllowed;
    public bool WednesdayAllowed;
    public bool ThursdayAllowed;
    public bool FridayAllowed;
    public bool SaturdayAllowed;
    public bool SundayAllowed;

    /// <summary>
    /// These are nullable so that an unset value is null. The date and the time of the password
    /// change and of the lock are kept in separate fields.
    /// </summary>
    public DateTime? StartTime;
    public DateTime? EndTime;

    public DateTime? DatePasswordLastChanged;
    public DateTime? TimePasswordLastChanged;

    public DateTime? DateAccountLocked;
    public DateTime? TimeAccountLocked;

    public int NumFailedAttempts;

    public int NumOldPasswords;
    public int LastOldPasswordIndex;

	}
}
