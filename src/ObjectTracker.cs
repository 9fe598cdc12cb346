/*
 * Tracks the player's drag across the grid as an ordered chain of game objects, drawing a line
 * through them and highlighting objects of the chain's colour. While the mouse is down, Update
 * raycasts the object under the cursor each frame. It checks that object for adjacency, colour and
 * group, then appends it to the chain, or drops the last element when the cursor returns to the
 * one before it. On mouse release the chain either starts work, blocking input and raising
 * Changed, or is emptied one element at a time. The methods share _trackListOfGameObjects,
 * _firstTrackedObject, _trackColor and _previousHittedGemObject, and Update keeps
 * _previousHittedGemObject equal to the chain's last element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Configuration;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.GameObjects.Line;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Settings.GlobalInfo;
using Assets.Scripts.Shared;
using Assets.Scripts.Tutorials;
using UnityEngine;

public class ObjectTracker : MonoBehaviour, IObjectTracker<BaseGameObject>
{
    /// <summary>
    /// Raised with Info set to "Object Added To Track", "Object Removed from Track" or "Track Start
    /// Work Event"; the last of these carries a null GemObjectSender.
    /// </summary>
    public event EventHandler<BaseGameObjectEventArgs> Changed;
	public event EventHandler<BaseGameObjectEventArgs> FirstObjectSelected;

    /// <summary>
    /// Created lazily by Instance; DestroyInstance only nulls it, so the next access builds a new
    /// GameObject.
    /// </summary>
    private static ObjectTracker _instance;
    /// <summary>
    /// After every mouse-down frame with a non-empty chain this is the chain's last element;
    /// adjacency and move-back checks measure from it.
    /// </summary>
    private BaseGameObject _previousHittedGemObject;
    private List<BaseGameObject> _trackListOfGameObjects;
    private LineTrack _lineInstance;
    /// <summary>
    /// The object that started the chain; when it is a prism, colour adoption and colour reset
    /// apply.
    /// </summary>
    private BaseGameObject _firstTrackedObject;
    /// <summary>
    /// Colour the chain must keep; stays Undefined for a prism-started chain until a coloured
    /// object joins.
    /// </summary>
    private ColorEnum _trackColor;
    private IObjectStorage<BaseGameObject> _objectsStorage;
    private GridDimension _gridDimension;

    public static IObjectTracker<BaseGameObject> Instance
    {
        get
        {
            if (_instance == null)
            {
                // AddComponent runs Awake before returning, and Awake already stores the new
                // component in _instance.
                _instance = new GameObject("ObjectTracker").AddComponent(typeof(ObjectTracker)) as ObjectTracker;
                // The list and line are created here rather than in Awake, which is why
                // ObjectsInLineNumber treats a null list as zero.
                _instance._trackListOfGameObjects = new List<BaseGameObject>();
                _instance.InitLineAndInstantiate();
            }
            return _instance;
        }
    }

	/// <summary>
	/// Public code can only set this; reads are private.
	/// </summary>
	public InputHandler InputManager {
		private get;
		set;
	}

    public List<BaseGameObject> TrackListOfGameObjects
    {
        get { return _trackListOfGameObjects; }
    }

    public ColorEnum TrackColor
    {
        get { return _trackColor; }
    }

    /// <summary>
    /// Builds a fresh list on every access, holding coordinates in chain order.
    /// </summary>
    public List<Point> TrackListOfPositions
    {
        get
        {
            var trackListOfPositions = new List<Point>();
            foreach (var instance in _trackListOfGameObjects)
            {
                trackListOfPositions.Add(instance.Coordinates);
            }
            return trackListOfPositions;
        }
    }

    public List<int> GetListOfUniqueColumns()
    {
        // For positions (3,1), (1,2), (3,4) this yields [1, 3].
        var uniqueColumns = TrackListOfPositions.Select(o => o.X).Distinct().OrderBy(o => o).ToList();
        return uniqueColumns;
    }

    public List<Point> GetListOfTopDistinctElements()
    {
        var uniqueColumns = GetListOfUniqueColumns();
        // Keeps the highest-Y position per column; the example above gives [(1,2), (3,4)].
        // TrackListOfPositions is rebuilt once per column.
        return uniqueColumns.Select(uniqueColumn => TrackListOfPositions.Where(o => o.X == uniqueColumn).OrderByDescending(o => o.Y).First()).ToList();
    }

    /// <summary>
    /// Empties the chain only for the matching Info string; the drawn line is left alone.
    /// </summary>
    public void DoWhenGameCycleStopped(object sender, EventArgsSimple e)
    {
        if (e.Info == "Track Stop Work Event")
        {
            _trackListOfGameObjects.Clear();
        }
    }

    public int ObjectsInLineNumber
	{
        get
        {
            return _trackListOfGameObjects == null ? 0 : _trackListOfGameObjects.Count;
        }
    }

    /// <summary>
    /// Whichever component wakes while _instance points elsewhere becomes the instance.
    /// </summary>
    private void Awake()
    {
		_objectsStorage = ObjectsStorage<BaseGameObject>.Instance;
        if (_instance != this)
        {
            _instance = this;
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }

    /// <summary>
    /// Update rejects objects outside this dimension, so set it before input arrives.
    /// </summary>
    public void Initialize(GridDimension playDimension)
    {
        _gridDimension = playDimension;
    }

	private void InitLineAndInstantiate()
    {
        var poolManagerInstance = PoolManager.Instance;
        _lineInstance = new LineTrack();
    }

    private void Update()
    {
		// The check runs every frame the button stays down, so the same object is hit repeatedly;
		// hovering on the last element finds it already tracked at index count-1 and changes
		// nothing.
		if( InputHandler.MouseState == MouseState.Down ) {
            var checkedGemObject = GetObjectUnderMouse();
            if (checkedGemObject == null)
            {
                return;
            }
			if(!TutorialManager.Instance.TouchEnabled(checkedGemObject)) {
				return;
			}
            if (!Helper.CheckPointInsideGrid(checkedGemObject.Coordinates, _gridDimension))
            {
                return;
            }

            // Captured before any change this frame; the move-back index test depends on this
            // count.
            var amountOfGems = _trackListOfGameObjects.Count;

            // if there are already some selected items check for possible selection 
			if (amountOfGems >= 1)
            {
				if (IsValidGameObjectByCoordinatesAndType(checkedGemObject))
                {
					if (_trackListOfGameObjects.Contains(checkedGemObject))
                    {
						// With chain [A,B,C], hovering B (index 1 = 3-2) removes C; hovering A or
						// C leaves the chain unchanged.
						RemoveFromTrackIfMovingBack(checkedGemObject, amountOfGems);
                    }
                    else
                    {
						if (IsValidByObjectGroup(checkedGemObject))
                        {
							// A prism-started chain with no colour yet adopts the first coloured
							// joiner's colour and refreshes highlights.
							if (_firstTrackedObject.ObjectType == ObjectTypeEnum.PowerUpPrism && _trackColor == ColorEnum.Undefined && checkedGemObject.Color!=ColorEnum.Undefined)
                            {
								_trackColor = checkedGemObject.Color;
                                SelectPossibleObjects();
                            }
						
							// The sound receives the count before the object is added.
							AudioManager.Instance.PlaySoundAddToTrack(checkedGemObject, _trackListOfGameObjects.Count);
							AddToTrackAndDraw(checkedGemObject, amountOfGems);
							OnChanged("Object Added To Track", checkedGemObject);
                        }
                    }
                }
            }
            else
            {
                // Runs on every down frame while the chain is empty, resetting the speed of every
                // stored object.
                SetDefaultSpeedValue();
				// Eggs and objects with IsTracked false cannot start a chain.
				if (checkedGemObject.ObjectType != ObjectTypeEnum.Egg && checkedGemObject.IsTracked)
                {
					AudioManager.Instance.PlaySoundAddToTrack(checkedGemObject, _trackListOfGameObjects.Count);
					_trackListOfGameObjects.Add(checkedGemObject);
					_lineInstance.Draw(checkedGemObject);
                    TurnOnEffectForObject(checkedGemObject);
					OnChanged("Object Added To Track", checkedGemObject);
                    _firstTrackedObject = checkedGemObject;
					_trackColor = _firstTrackedObject.Color;
					// A prism's colour may be Undefined, so highlighting waits until a coloured
					// object sets the colour in the branch above.
					if(checkedGemObject.ObjectType != ObjectTypeEnum.PowerUpPrism)
                    {
                        SelectPossibleObjects();
                    }
                }
                // Raised for any object hit on an empty chain, even one that was rejected above.
                if (FirstObjectSelected != null)
                {
                    OnFirstObjectSelected(checkedGemObject);
                }
            }
            if (_trackListOfGameObjects.Count != 0)
            {
				// After a move-back this points at the new last element, so adjacency is measured
				// from there.
				_previousHittedGemObject = _trackListOfGameObjects.Last();
            }
		}
		// Release is ignored while BlockInput is set, which StartKernel sets.
		if( !InputHandler.BlockInput && Input.GetMouseButtonUp(0) ) {
			if(_trackListOfGameObjects.Count != 0 )	{
				TurnOffEffectForObjects();
				HidePossibleObjects();
			}
			// Three or more objects always start when the tutorial allows. Two start only if both
			// are power-ups at or above the combo level, or they are a mother and a lost
			// dragonling. A single object never starts.
			if ((_trackListOfGameObjects.Count > 2 || CheckObjectsTypeForTracking(_trackListOfGameObjects)) && TutorialManager.Instance.TrackStartEnabled())
			{
                // Only the final element of the chain gets the flag.
                _trackListOfGameObjects[_trackListOfGameObjects.Count - 1].FlagJumpToTargetBar = true;
				StartKernel ();
			} else {
				if(_trackListOfGameObjects.Count > 0 && _trackListOfGameObjects.Count > 0) {
					// Removes from the front so each removal raises Changed with that object, in
					// chain order.
					while (_trackListOfGameObjects.Count > 0)
					{
						var check = _trackListOfGameObjects[0];
						_trackListOfGameObjects.RemoveAt(0);
						OnChanged("Object Removed from Track", check);
					}
					_trackListOfGameObjects.Clear();
				}
				_lineInstance.Clear();
			}
			_lineInstance.Clear();
		}
    }

	private bool IsValidByObjectGroup(BaseGameObject checkedGemObject)
    {
        // Splits the chain into power-ups and everything else; the rules below depend on these
        // counts.
        var powerUpList = _trackListOfGameObjects.FindAll(o => o.ObjectGroup == ObjectGroupEnum.PowerUps);
        var ordinaryList = _trackListOfGameObjects.FindAll(o => o.ObjectGroup != ObjectGroupEnum.PowerUps);

        // Once any ordinary object is in the chain, only the track colour or a prism may join.
        if (ordinaryList.Count > 0)
        {
            if (_trackColor == checkedGemObject.Color) { return true; }
            if (checkedGemObject.ObjectType == ObjectTypeEnum.PowerUpPrism) { return true; }
            return false;
        }
        else
        {
            // With a single power-up, any power-up may join, as may an object of the track colour
            // or any object while the colour is Undefined.
            if (powerUpList.Count == 1 && ordinaryList.Count == 0)
            {
                if (checkedGemObject.ObjectGroup == ObjectGroupEnum.PowerUps) { return true; }
                if (_trackColor == checkedGemObject.Color || _trackColor == ColorEnum.Undefined) { return true; }
                return false;
            }

            // With two power-ups, both must share a colour; a third power-up also needs a defined
            // track colour that it matches.
            if (powerUpList.Count == 2 && ordinaryList.Count == 0)
            {
                if (checkedGemObject.ObjectGroup == ObjectGroupEnum.PowerUps)
                {
                    if (powerUpList[0].Color == powerUpList[1].Color && _trackColor != ColorEnum.Undefined && checkedGemObject.Color == _trackColor) { return true; }
                    return false;
                }
                else
                {
                    if (powerUpList[0].Color == powerUpList[1].Color)
                    {
                        if (checkedGemObject.Color == _trackColor || _trackColor == ColorEnum.Undefined)
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
        }
        // Reached with three or more power-ups and no ordinary objects, so such chains take no
        // more objects.
        return false;
    }

    private bool CheckObjectsTypeForTracking(List<BaseGameObject> trackListOfGameObjects)
    {
        if (trackListOfGameObjects.Count == 2)
        {
            var bgo1 = trackListOfGameObjects[0];
            var bgo2 = trackListOfGameObjects[1];
			// Power-up pairs qualify only from the level given by PowerUpsComboLevel onward.
			if ((bgo1.ObjectGroup == ObjectGroupEnum.PowerUps && bgo2.ObjectGroup == ObjectGroupEnum.PowerUps) && GameManager<BaseGameObject>.Instance.CurrentLevelData.LevelNumber >=  GlobalInfo.Instance.PowerUps.PowerUpsComboLevel)
            {
                return true;
            }
        }

        if (trackListOfGameObjects.Count == 2)
        {
            var bgo1 = trackListOfGameObjects[0];
            var bgo2 = trackListOfGameObjects[1];
            if ((bgo1.ObjectGroup == ObjectGroupEnum.MotherDragonling && bgo2.ObjectGroup == ObjectGroupEnum.LostDragonling) ||
                (bgo2.ObjectGroup == ObjectGroupEnum.MotherDragonling && bgo1.ObjectGroup == ObjectGroupEnum.LostDragonling))
            {
                return true;
            }
        }
        return false;
    }

    private void StartKernel()
    {
       	// Blocking input stops release handling until other code clears the flag.
       	InputHandler.BlockInput = true;
        OnChanged("Track Start Work Event", null);
    }

    private void SetDefaultSpeedValue()
    {
        foreach (var element in _objectsStorage.ObjectsStorageList)
        {
            // Every stored object gets the same base speed, GameConstants.SpeedGemY.
            element.Speed = GameConstants.SpeedGemY;
        }
    }

    private void TurnOnEffectForObject(BaseGameObject checkedGemObject)
    {
        var moveEffectsInstance = checkedGemObject.MoveEffectsInstance;
        if (moveEffectsInstance != null)
        {
            moveEffectsInstance.StartSelectedState();
        }
    }

    private void TurnOffEffectForObjects()
    {
        foreach (var element in _trackListOfGameObjects)
        {
            var moveEffectsInstance = element.MoveEffectsInstance;
            if (moveEffectsInstance != null)
            {
                moveEffectsInstance.StopSelectedState();
            }
        }
    }

    private void AddToTrackAndDraw(BaseGameObject checkedGemObject, int currentCount)
    {
        // Performs the same steps as starting a chain in Update, minus the sound and event, which
        // the caller handles.
        _trackListOfGameObjects.Add(checkedGemObject);
        _lineInstance.Draw(checkedGemObject);

        if (checkedGemObject.MoveEffectsInstance != null)
        {
            checkedGemObject.MoveEffectsInstance.StartSelectedState();
        }
    }

    private bool IsValidGameObjectByCoordinatesAndType(BaseGameObject pretenderForAddingToTrack)
    {
		// Both axis differences must be below 2, allowing the eight neighbours including
		// diagonals: from (2,2), (3,3) passes but (4,2) fails.
		if (Mathf.Abs(pretenderForAddingToTrack.CoordinateX - _previousHittedGemObject.CoordinateX) < 2 &&
            Mathf.Abs(pretenderForAddingToTrack.CoordinateY - _previousHittedGemObject.CoordinateY) < 2 &&
            pretenderForAddingToTrack.IsTracked)
        {
            // While a prism chain has no colour, any non-egg neighbour passes;
            // IsValidByObjectGroup filters further.
            if (_firstTrackedObject.ObjectType == ObjectTypeEnum.PowerUpPrism && _trackColor == ColorEnum.Undefined && pretenderForAddingToTrack.ObjectType != ObjectTypeEnum.Egg)
            {
                return true;
            }
            else if (pretenderForAddingToTrack.Color == _trackColor && pretenderForAddingToTrack.ObjectGroup != ObjectGroupEnum.Egg)
            {
                return true;
            }
            // Power-ups pass regardless of colour here.
            if (pretenderForAddingToTrack.ObjectGroup == ObjectGroupEnum.PowerUps)
            {
                return true;
            }
        }
        return false;
    }

    private void RemoveFromTrackIfMovingBack(BaseGameObject checkedObject, int amountOfGems)
    {
        var itemIndex = _trackListOfGameObjects.IndexOf(checkedObject);
        if (itemIndex == amountOfGems - 2)
        {
            if (_previousHittedGemObject.MoveEffectsInstance != null)
            {
                _previousHittedGemObject.MoveEffectsInstance.StopSelectedState();
            }

            // Removing _previousHittedGemObject removes the last element, because Update keeps it
            // equal to the chain's tail.
            _trackListOfGameObjects.Remove(_previousHittedGemObject);
            OnChanged("Object Removed from Track", _previousHittedGemObject);
            AudioManager.Instance.PlaySoundRemoveFromTrack(_trackListOfGameObjects.Count);
            _lineInstance.RemoveLastPoint();

            // If a prism-started chain has lost all its coloured objects, its colour reverts to
            // Undefined and highlights are hidden.
            var check = Helper.FindAll(_trackListOfGameObjects, e => (e.Color != ColorEnum.Undefined));

            if (_firstTrackedObject.ObjectType == ObjectTypeEnum.PowerUpPrism && check.Count == 0)
            {
                _trackColor = ColorEnum.Undefined;
                HidePossibleObjects();
            }
        }
    }

    private BaseGameObject GetObjectUnderMouse()
    {
        var hitInfo = new RaycastHit();
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        // Uses the first collider hit; yields null when that object has no BaseGameObject
        // component.
        if (!(Physics.Raycast(ray, out hitInfo))) return null;
        return hitInfo.transform.gameObject.GetComponent<BaseGameObject>();
    }

    public void DestroyInstance()
    {
        _instance = null;
    }

	private bool IsPossibleMatchObject (BaseGameObject checkedGemObject) {
		if(checkedGemObject.Color == _trackColor) { 
			return true; 
		}
        return false;
	}
	
	private void SelectPossibleObjects () {
		// Each stored object is told whether it matches the track colour; while the colour is
		// Undefined, uncoloured objects count as matches.
		foreach (var checkedObj in _objectsStorage.ObjectsStorageList) {
			var isPossibleMatchObject = IsPossibleMatchObject (checkedObj);
			if(checkedObj.MoveEffectsInstance != null ) {
				checkedObj.MoveEffectsInstance.StartPossibleObjectState(isPossibleMatchObject);
			}
		}
	}
	
	private void HidePossibleObjects () {
		foreach (var checkedObj in _objectsStorage.ObjectsStorageList) {
			if ( checkedObj.MoveEffectsInstance != null ) {
				checkedObj.MoveEffectsInstance.StopPossibleObjectState();
			}
		}
	}

	/// <summary>
	/// Resets chain, line and highlights without raising Changed or stopping selected effects.
	/// </summary>
	public void Clear() {
		_trackListOfGameObjects.Clear ();
		_lineInstance.Clear ();
		HidePossibleObjects ();
	}
	
	private void OnChanged(string eventInfo, BaseGameObject baseGameObject)
    {
        // Copying to a local keeps an unsubscribe between the null check and the call from causing
        // a null invocation.
        var handler = Changed;
        if (handler != null)
        {
            var eArg = new BaseGameObjectEventArgs {Info = eventInfo, GemObjectSender = baseGameObject};
            handler(this, eArg);
        }
    }

	private void OnFirstObjectSelected(BaseGameObject baseGameObject)
    {
        var handler = FirstObjectSelected;
        if (handler != null)
        {
            // Info is left unset for this event.
            var eArg = new BaseGameObjectEventArgs {GemObjectSender = baseGameObject};
            handler(this, eArg);
        }
    }
}
