/*
 * Keeps a running total score in a lazily created static instance, one per type parameter. It
 * turns the total into a star count using the ScoresForStars thresholds and notifies listeners
 * through two callbacks. It also keeps a separate count of tracker acts.
 */
using Assets.Scripts.GameObjects.BaseGameObjects;

public class Scorer<T>
    where T : BaseGameObject
{
    #region Fields

    private int _totalScoreCount;

    #endregion

    #region Constructors

    public Scorer()
    {
    }

    #endregion

    #region Properties

    public int Stars { get; set; }

    public int[] ScoresForStars { get; set; }

    public int TotalScoreCount
    {
        get { return _totalScoreCount; }
    }

    private static Scorer<T> _instance;

    public static Scorer<T> Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Scorer<T>();
            }
            return _instance;
        }
    }

    public System.Action<int> OnScoresChange;

    public System.Action<int> OnStarsCountChange;

    private int _totalTrackerActs;

    #endregion

    #region Methods

    public void SetScoresForStars(int[] scoresForStars)
    {
        ScoresForStars = scoresForStars;
    }

    /// <summary>
    /// Returns one more than the highest index whose threshold the score reaches, or 0 if it
    /// reaches none. ScoresForStars must be set first. Example: thresholds {100, 200, 300} and
    /// score 250 fail index 2, pass index 1, and return 2.
    /// </summary>
    public int GetStarsByScores(int scores)
    {
        for (int count = ScoresForStars.Length - 1; count >= 0; count--)
        {
            if (scores >= ScoresForStars[count])
            {
                return count + 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// The star callback fires first, and only when the star count changes; the score callback
    /// fires on every call.
    /// </summary>
    public void IncreaseTotalScoreExternally(int addedScore)
    {
        _totalScoreCount += addedScore;
        int currentStars = GetStarsByScores(_totalScoreCount);
        if (currentStars != Stars)
        {
            Stars = currentStars;

            if (OnStarsCountChange != null)
            {
                OnStarsCountChange(Stars);
            }
        }
        if (OnScoresChange != null)
        {
            OnScoresChange(_totalScoreCount);
        }

    }

    public int TotalTrackerActs
    {
        get { return _totalTrackerActs; }
    }

    public void IncreaseTotalTrackerActs()
    {
        _totalTrackerActs += 1;
    }

    #endregion

    /// <summary>
    /// The next Instance read creates a fresh scorer with zero score, no thresholds and no
    /// listeners.
    /// </summary>
    public void DestroyInstance()
    {
        _instance = null;
    }
}
