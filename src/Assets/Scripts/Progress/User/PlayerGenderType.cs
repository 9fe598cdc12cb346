/*
 * Two player genders; Male is zero, so it is the default.
 */
namespace Assets.Scripts.Progress.User
{
    public enum PlayerGenderType
    {
        Male,
        Female
    }
}
