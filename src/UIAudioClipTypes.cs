/// <summary>
/// The interface's sounds (SoundConstants.ListSoundUi names each one's clip). Star1 to Star3 are
/// the stars of a finished level, one after another; TowerStage1 to TowerStage5 the daily event
/// tower's doors.
/// </summary>
public enum UIAudioClipTypes
{
    ButtonClick,
    ButtonPress,
    LevelLose,
    LevelVictory,
    PopupClose,
    PopupLevel,
    PopupOpen,
    Star1,
    Star2,
    Star3,
    TowerStage1,
    TowerStage2,
    TowerStage3,
    TowerStage4,
    TowerStage5
}
