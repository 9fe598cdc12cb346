/*
 * Holds the settings a power-up command reads: grid size, color, start delay, and whether
 * obstacles next to targets are included.
 */
using Assets.Scripts.Shared;

namespace Assets.Scripts.Game.Commands.Contexts
{
    class SimpleContext
    {
        public SimpleContext(GridDimension dimension, ColorEnum color,
                                    float delayTime = 0f, bool destroyNeighborObstacles = false)
        {
            Delay = delayTime;
            Dimension = dimension;
            Color = color;
            DestroyNeighborObstacles = destroyNeighborObstacles;
        }

        public GridDimension Dimension { get; private set; }

        public ColorEnum Color { get; set; }

        public float Delay { get; private set; }

        /// <summary>
        /// Any Delay of 0 or below means no wait; e.g. 0.25 makes the commands wait 0.25 s before
        /// acting.
        /// </summary>
        public bool IsWithDelayExecute { get { return Delay > 0f; } }

        public bool DestroyNeighborObstacles { get; set; }
    }
}
