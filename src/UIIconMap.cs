/*
 * Sets up one level icon on the map: it reads its zero-based level number from its parent, picks
 * open or locked materials for the icon and its digits, lights earned stars, and turns on the
 * rotating glow only for the highest opened level. When a daily event runs and this is its current
 * unfinished level, a tower icon is created as a child; it is destroyed when Init runs again and
 * this level is no longer the current event level, or the event is no longer available.
 */
using System.Collections.Generic;
using Assets.Scripts.Configuration;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.Map.Constants;
using Assets.Scripts.Map.Manager;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Server.DailyEvent;
using UnityEngine;

public class UIIconMap : MonoBehaviour
{
    [HideInInspector]
    public int LevelNumber;

    [SerializeField]
    private GameObject number_1;
    [SerializeField]
    private GameObject number_2;
    [SerializeField]
    private GameObject number_3;
    
    private int countStar = 3;
    [HideInInspector]
    private MeshRenderer Texture
    {
        get { return GetComponent<MeshRenderer>(); }
    }

    private MeshRenderer TextureNum1
    {
        get { return number_1.GetComponent<MeshRenderer>(); }
    }
    private MeshRenderer TextureNum2
    {
        get { return number_2.GetComponent<MeshRenderer>(); }
    }
    private MeshRenderer TextureNum3
    {
        get { return number_3.GetComponent<MeshRenderer>(); }
    }

    public List<GameObject> Stars;

    private LevelsStorage _levelStorage;
    private GameObject o;

    private bool isNeedSetTowerIcon = true;

    public void Init()
    {
        LevelNumber = GetLevelNumber();
        _levelStorage = LevelsStorage.Instance;

        LoadMaterialOpenLevel();
        // Glow is switched off first so only the highest opened level ends up with it.
        SetCurrentLevel(false);
        VisibleStars();

        if (LevelNumber == LevelsStorage.Instance.MaxOpenedLevel)
        {
            SetCurrentLevel(true);
        }

        if(DailyEventManager.Instance.DailyEventAvailable)
        {
            if(!DailyEventManager.Instance.IsDailyEventCompleted &&
                MapManager.Instance.DailyEventLevels.Contains(LevelNumber) &&
                isNeedSetTowerIcon &&
                LevelNumber == MapManager.Instance.CurrentDailyEventLevel)
            {
                // Keeps repeated Init calls from creating a second tower icon.
                isNeedSetTowerIcon = false;
                SetDailyEventLevel();
            }

            if(LevelNumber != MapManager.Instance.CurrentDailyEventLevel && 
                o != null)
            {
                DestroyObject(o);
            }
        }
        else
        {
            if(!isNeedSetTowerIcon && o != null)
            {
                DestroyObject(o);
            }
        }
    }

    public void LoadMaterialOpenLevel()
    {
        // A level counts as opened when its index is at most MaxOpenedLevel.
        Texture.material = HelperLevel.LoadMaterialIconLevel(_levelStorage.LevelsType[LevelNumber], (LevelNumber <= LevelsStorage.Instance.MaxOpenedLevel) );
        if (LevelNumber > LevelsStorage.Instance.MaxOpenedLevel)
        {
            LoadMaterialNumber(false);
        }
        else
        {
            LoadMaterialNumber(true);
        }
    }

    private void LoadMaterialNumber(bool isOpened)
    {
        // Digits show the one-based number: index 41 shows 42, giving [4, 2], so number_1 gets 4,
        // number_2 gets 2 and number_3 keeps its material.
        var equation = ToIntegerArray(LevelNumber + 1);
        if(equation.Count > 0)
        {
            TextureNum1.material = HelperLevel.LoadMaterialIconNumber(equation[0], isOpened);
        }
        if (equation.Count > 1)
        {
            TextureNum2.material = HelperLevel.LoadMaterialIconNumber(equation[1], isOpened);
        }
        if (equation.Count > 2)
        {
            TextureNum3.material = HelperLevel.LoadMaterialIconNumber(equation[2], isOpened);
        }
    }

    /// <summary>
    /// Splits into decimal digits, most significant first: 305 gives 5, 0, 3, reversed to [3, 0,
    /// 5]. Zero or negative input gives an empty list.
    /// </summary>
    private static List<int> ToIntegerArray(int number)
    {
        var tmp = number;
        var integerArray = new List<int>();
        while (tmp > 0)
        {
            integerArray.Add(tmp % 10);
            tmp /= 10;
        }
        integerArray.Reverse();
        return integerArray;
    }

    /// <summary>
    /// Glow script, its Animator and its MeshRenderer are switched together; a UIRotateIconGlow
    /// must exist among the children.
    /// </summary>
    public void SetCurrentLevel(bool flag)
    {
        UIRotateIconGlow script = GetComponentInChildren<UIRotateIconGlow>();
        
        script.enabled = flag;
        script.GetComponent<Animator>().enabled = flag;
        script.GetComponent<MeshRenderer>().enabled = flag;
    }
    
    private void SetDailyEventLevel()
    {
        o = Instantiate(Resources.Load(Strings.PathTowerIconItem)) as GameObject;
        o.transform.parent = gameObject.transform;

        // The tower goes right of the icon when the next level lies further left, else left; the
        // last level has no next one, so it gets a fixed offset.
        if (LevelNumber < ConstLevel.LevelsCount - 1)
        {
            o.transform.localPosition = MapManager.Instance.LevelPosition[LevelNumber].x > MapManager.Instance.LevelPosition[LevelNumber + 1].x ?
                                        new Vector3(0.8f, 0.3f, -10f) :
                                        new Vector3(-0.8f, 0.3f, -10f);
        }
        else
        {
            o.transform.localPosition = new Vector3(-1, 0, 0);
        }   
        
        o.transform.localScale = new Vector3(1.5f,1.5f,1.5f);
    }

    /// <summary>
    /// Activates the first entries up to the earned star count and never deactivates any, so Stars
    /// must hold at least that many objects.
    /// </summary>
    public void VisibleStars()
    {
        var equation = _levelStorage.LevelsProgress[LevelNumber].Stars;
        for (var i = 0; i < equation; i++)
        {
            Stars[i].SetActive(true);
        }
    }
    
    private int GetLevelNumber()
    {
        return HelperLevel.GetLevelNumber(transform.parent);
    }
}
