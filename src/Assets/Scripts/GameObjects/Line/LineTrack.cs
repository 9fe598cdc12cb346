/*
 * Keeps the chain of selected grid objects and one Line segment between each consecutive pair.
 * Segments are created as objects are added and destroyed as points are removed or the chain is
 * cleared. The lists move together: _linesObject mirrors _lines, and _selectedObjects has one more
 * entry than _lines when every instantiation succeeds. After each change every segment is resized
 * from the current segment count, and the particle layer is switched on only for long chains.
 */
using System.Collections.Generic;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GameObjects.Line;
using UnityEngine;

using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;


namespace Assets.Scripts.GameObjects.Line
{
	class LineTrack
	{
		private List<GameObject> _linesObject;
		private List<BaseGameObject> _selectedObjects;
		private List<Line> _lines;
		
		/// <summary>
		/// Segment count at which thickness stops growing.
		/// </summary>
		private int MAX_MORE = 8;

		public LineTrack()
		{
			_linesObject = new List<GameObject>();
			_lines = new List<Line>();
			_selectedObjects = new List<BaseGameObject>();
		}

		public void Draw(BaseGameObject lastGemObjectForDrawing)
		{
			// The first point only starts the chain. Each later point gets a segment drawn from
			// the previous point and coloured by that previous point.
			if (_selectedObjects.Count > 0) {
				GameObject lineObject = (GameObject)GameObject.Instantiate(PoolManager.Instance.LineGameObject);

				if(lineObject != null)
				{
					Line line = lineObject.GetComponent<Line>();
					line.SetLineColor(GetLineColor(_selectedObjects[_selectedObjects.Count - 1]));
					line.Draw(_selectedObjects[_selectedObjects.Count - 1], lastGemObjectForDrawing);
					_linesObject.Add(lineObject);
					_lines.Add(line);
				}
			}

			_selectedObjects.Add(lastGemObjectForDrawing);

            foreach (var line in _lines)
            {
                // Example: with 3 segments, each one animates toward index 3. Past MAX_MORE, every
                // segment uses index 8 and turns on its particles.
                if (_lines.Count > 0 && _lines.Count < MAX_MORE)
                {
                   
                    line.MoreLine(true, _lines.Count);
                    
                }
                else if (_lines.Count > MAX_MORE)
                {
                    line.MoreLine(true, MAX_MORE);
                }

                if (_lines.Count > MAX_MORE)
                {
                   
                        line.MostLine(true);
                   
                }

            }
		}
        private ColorEnum GetLineColor(BaseGameObject lastGemObjectForDrawing)
        {
            ColorEnum color = lastGemObjectForDrawing.Color;

            // An object with no colour falls back to the tracker's colour, then to a random colour
            // taken near the object's coordinates.
            if (color == ColorEnum.Undefined)
              color = ObjectTracker.Instance.TrackColor;

            if (color == ColorEnum.Undefined)
            {
               var playHelper = CellSuperVisor.CellSuperVisor.Instance.PlayHelper;
               color = playHelper.GetRandomColorNear(lastGemObjectForDrawing.Coordinates);
            }
            return color;
        }
       public void RemoveLastPoint()
        {
            // Requires at least one segment, because the list index throws on an empty chain.
            GameObject lastLineObject = _linesObject[_linesObject.Count - 1];

            GameObject.DestroyImmediate(lastLineObject);
            _linesObject.RemoveAt(_linesObject.Count - 1);
            _selectedObjects.RemoveAt(_selectedObjects.Count - 1);
            _lines.RemoveAt(_lines.Count - 1);

            foreach (var line in _lines)
            {
                // Grows every remaining segment toward the new count when that count is 2 to 7 and
                // animates it down otherwise. Particles stay on only when more than 10 segments
                // remain.
                line.MoreLine(_lines.Count > 1 && _lines.Count < 8,  _lines.Count);

                line.MostLine(_lines.Count > 10);
            }
        }

		public void Clear()
		{
			foreach (GameObject line in _linesObject)
			{
				GameObject.DestroyImmediate(line);
			}

			_linesObject.Clear();
			_selectedObjects.Clear();

			_lines.Clear();
		}
	}

}
