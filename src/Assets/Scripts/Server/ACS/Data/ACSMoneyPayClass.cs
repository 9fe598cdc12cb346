/*
 * Payer size classes from None (zero) up to Huge (four).
 */
namespace Assets.Scripts.Server.ACS.Data
{
    internal enum ACSMoneyPayClass
    {
        None,
        Small,
        Medium,
        Big,
        Huge
    }
}
