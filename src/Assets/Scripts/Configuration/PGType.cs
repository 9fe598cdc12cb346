/*
 * Three named configuration variants, with Production as the zero default.
 */
namespace Assets.Scripts.Configuration
{
    public enum PGType
    {
        Production,
        Calvono,
        Valmedex
    }
}
