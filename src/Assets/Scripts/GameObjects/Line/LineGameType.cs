/*
 * Holds the animation types a line can use, with Undefined at -1.
 */
namespace Assets.Scripts.GameObjects.Line
{
    public class LineGameType
    {
        #region Types

        public enum LineTypeAnim
        {
            Undefined = -1,

            Pulsare,
            Offset
        }

        #endregion
    }
}
