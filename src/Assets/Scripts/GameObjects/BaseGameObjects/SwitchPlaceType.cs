using UnityEngine;

namespace Assets.Scripts.GameObjects.BaseGameObjects
{
    /// <summary>
    /// AllGameField is zero, so a default-initialized field of this type selects whole-field
    /// switching rather than Undefined.
    /// </summary>
    public enum SwitchPlaceType
    {
        /// <summary>
        /// Случайным образом меняет местами objectType объекты
        /// </summary>
        AllGameField = 0,
        /// <summary>
        /// Включает в работу только при подходящих условиях поблизости от point (только вертикальные и горизонтальные смежные ячейки)
        /// </summary>
        NearCell,

        Undefined
    }

}
