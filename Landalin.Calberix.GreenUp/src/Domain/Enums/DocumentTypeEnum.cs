/*
 * Two document kinds, ToU and Privacy_Policy, valued 0 and 1.
 */
namespace Landalin.Calberix.GreenUp.Domain.Enums
{
    public enum DocumentTypeEnum
    {
        ToU,
        Privacy_Policy
    }
}
