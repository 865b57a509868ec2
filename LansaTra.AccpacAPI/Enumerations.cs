/*
 * Four small enums whose explicit values fix each member's integer, so casting to and from stored
 * numbers stays stable.
 */
namespace LansaTra.AccpacAPI
{
    public enum AccpacOrgType
    {
        System = 0,
        Company = 1,
        Combined = 2
    }
    public enum AccpacUserAccountStatus
    {
        Active = 0,
        Inactive = 1
    };
    public enum AccpacUserAccountType
    {
        Normal = 0,
        Administrator = 1,
        TimeCard = 2
    };
    public enum AccpacUserAuthenticationMethod
    {
        Sage300 = 0,
        Windows = 1,
        Both = 2
    };
}
