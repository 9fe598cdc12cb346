namespace Assets.Scripts.Shared
{
    /// <summary>
    /// Size of the play grid: DimX columns by DimY rows. Cells run from 0 to DimX - 1 and from 0 to
    /// DimY - 1. The size is fixed once created.
    /// </summary>
    public class GridDimension
    {
        public GridDimension(int dimX, int dimY)
        {
            DimX = dimX;
            DimY = dimY;
        }

        public int DimX { get; private set; }

        public int DimY { get; private set; }
    }
}
