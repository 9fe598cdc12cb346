/*
 * Moves a tutorial hand along a list of screen points in a repeating loop. MoveByTrackList places
 * the hand on the first point and arms movement, and the owner's per-frame Update call then steps
 * it toward the current target. On arrival it rotates, advances, and after the last point pauses
 * and heads back to the first point, either by walking or by fading out, jumping there and fading
 * in. MoveToPointCompleted announces each new target point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;
using Assets.Scripts.Tutorials.Data;
using UnityEngine;

namespace Assets.Scripts.Tutorials.View
{
	internal class TutorialHandMovableLogic
	{
		private const float DefaultPauseTime = 0.6f;
		private const float FadeAnimationTime = 0.4f;

		private TutorialHandView _handView;
		private GameObject _movableObject;
		private List<TutorialHandPoint> _trackList;
		/// <summary>
		/// Index of the current target; 0 means the hand is heading back to the first point.
		/// </summary>
		private int _targetPointIndex;
		private bool _isMoving;
		private float _pauseTime;
		private bool _moveToFirstPointInstantly;

		public TutorialHandMovableLogic(TutorialHandView handView)
		{
			_handView = handView;
			_movableObject = handView.gameObject;
		}

		public bool IsBackMoving { get; private set; }

		public event Action<Vector3> MoveToPointCompleted;

		protected virtual void OnMoveToPointCompleted(Vector3 obj)
		{
			var handler = MoveToPointCompleted;
			if (handler != null) handler(obj);
		}

		public void MoveByTrackList(List<TutorialHandPoint> trackList, bool moveToFirstPointInstantly)
		{
			// Cleared first so that an empty or single-point list leaves Update idle.
			_isMoving = false;
			_moveToFirstPointInstantly = moveToFirstPointInstantly;
			_trackList = trackList;

			if (_trackList.Count == 0)
			{
				return;
			}

			ShowHand();
			_movableObject.transform.localPosition = _trackList[0].ScreenPoint;
			// Rotate applies a delta, so subtracting the current z angle sets the absolute z angle
			// to the point's Rotation.
			_movableObject.transform.Rotate(0, 0, _trackList[0].Rotation - _movableObject.transform.rotation.eulerAngles.z);
			if (trackList.Count <= 1)
			{
				return;
			}

			OnMoveToPointCompleted(_trackList[1].ScreenPoint);
			_targetPointIndex = 1;
			_isMoving = true;
		}

		public void Update()
		{
			if (!_isMoving)
			{
				return;
			}

			if (_pauseTime > 0)
			{
				_pauseTime -= Time.deltaTime;
				return;
			}

			// _targetPointIndex is still 0 here, so the event carries the first point before the
			// target becomes the second.
			if (IsBackMoving && _moveToFirstPointInstantly)
			{
				IsBackMoving = false;
				_movableObject.transform.localPosition = _trackList[0].ScreenPoint;
				_movableObject.transform.Rotate(0, 0, _trackList[0].Rotation - _movableObject.transform.rotation.eulerAngles.z);
				OnMoveToPointCompleted(_trackList[_targetPointIndex].ScreenPoint);
				_targetPointIndex = 1;
				_pauseTime = DefaultPauseTime;
				StartAppearingAnimation();
			}

			// The segment's speed comes from its starting point; for example, target 2 uses
			// _trackList[1].Speed, and the return to point 0 uses the last point's speed.
			int speed = _targetPointIndex != 0 ? _trackList[_targetPointIndex - 1].Speed : _trackList[_trackList.Count - 1].Speed;
			float distance = speed * Time.deltaTime * ScreenHelper.ScaleX;
			if (GridManager<BaseGameObject>.Instance != null)
			{
				// When a grid manager exists, the step is also scaled by the maximum field width
				// over the screen width.
				distance = distance * GridManager<BaseGameObject>.Instance.GetMaxGameFieldWidth() / ScreenHelper.Width;
			}

			_movableObject.transform.localPosition = Vector3.MoveTowards(_movableObject.transform.localPosition, _trackList[_targetPointIndex].ScreenPoint, distance);
			// Exact equality works because MoveTowards returns the target itself once it is within
			// the step distance.
			if (_movableObject.transform.localPosition == _trackList[_targetPointIndex].ScreenPoint)
			{
				StartRotationAnimation(_trackList[_targetPointIndex].Rotation);
				if (_targetPointIndex == _trackList.Count - 1)
				{
					_targetPointIndex = 0;
					_pauseTime = DefaultPauseTime;
					IsBackMoving = true;
					if (_moveToFirstPointInstantly)
					{
						// The 0.2 s delay plus the 0.4 s fade ends together with the 0.6 s pause.
						StartDisappearingAnimation();
					} 
				}
				else
				{
					IsBackMoving = false;
					_targetPointIndex++;
				}

				OnMoveToPointCompleted(_trackList[_targetPointIndex].ScreenPoint);
			}
		}

		private void ShowHand()
		{
			var uiPanel = _handView.GetComponentInChildren<UIPanel>();
			uiPanel.alpha = 1f;
		}

		private void StartDisappearingAnimation()
		{
			var uiPanel = _handView.GetComponentInChildren<UIPanel>();
			_handView.StartCoroutine(PlayFadeAnimation(uiPanel, 1f, 0f, FadeAnimationTime, DefaultPauseTime - FadeAnimationTime));
		}

		private void StartAppearingAnimation()
		{
			var uiPanel = _handView.GetComponentInChildren<UIPanel>();
			_handView.StartCoroutine(PlayFadeAnimation(uiPanel, 0f, 1f, FadeAnimationTime, 0f));
		}

		/// <summary>
		/// Alpha changes linearly by (alpha1 - alpha0) / animationTime per second and is clamped so
		/// it never passes alpha1; the loop ends on elapsed time.
		/// </summary>
		private IEnumerator PlayFadeAnimation(UIPanel uiPanel, float alpha0, float alpha1, float animationTime, float delay)
		{
			yield return new WaitForSeconds(delay);
			float time = 0f;
			uiPanel.alpha = alpha0;
			while (time < animationTime)
			{
				float delta = (alpha1 - alpha0) / animationTime*Time.deltaTime;
				if (alpha0 <= alpha1)
				{
					uiPanel.alpha = Math.Min(uiPanel.alpha + delta, alpha1);
				}
				else
				{
					uiPanel.alpha = Math.Max(uiPanel.alpha + delta, alpha1);
				}
				time += Time.deltaTime;
				yield return null;
			}
		}

		private void StartRotationAnimation(int angle)
		{
			Vector3 newRotation = new Vector3(0, 0, angle);
			// Any running iTween on the hand is stopped first so that rotations do not stack.
			iTween.Stop(_movableObject);
			iTween.RotateTo(_movableObject, newRotation, 0.18f);
		}
	}
}
