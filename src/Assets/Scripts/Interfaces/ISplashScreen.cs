using Assets.Scripts.GameObjects.BaseGameObjects;
using System;

namespace Assets.Scripts.Interfaces
{
    /// <summary>
    /// Интерфейс к служба отображающая диалог перед началом игры
    /// </summary>
    public interface ISplashScreen<T> where T : BaseGameObject
    {
        /// <summary>
        /// Событие отображения информации в GUI на сцене
        /// </summary>
        event EventHandler UpdateChanged;

        /// <summary>
        /// The parameter is named dataProvider but has the type LevelData.
        /// </summary>
        void Fill(LevelData dataProvider);

        void DestroyInstance();


    }
}
