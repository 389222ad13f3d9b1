/*
 * Two sex values: Male is zero and Female is one.
 */
namespace MethodicsLib
{
    public enum Sex
    {
        Male,
        Female
    }
}
