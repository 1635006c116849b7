/*
 * Row item with an action button per person that reflects each person's ViralMode. The idle state
 * shows the button with invite or request text, Progress shows a spinner, and Success or Failed
 * fades an indication sprite in a loop. ApplyAnimation and ResetAnimation choose the current
 * sprite and switch the looping alpha animation that Update drives. A button press sends the
 * person at the same index through FirePoolItemEvent.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SelectFriend
{
	public class ScrollableAreaItemButton : ScrollableAreaItem
	{
		[SerializeField]
		private List<tk2dUIItem> _buttons;

		[SerializeField]
		private TextMeshController _buttonText;

		[SerializeField]
		private tk2dSprite _succesIndication;

		[SerializeField]
		private tk2dSprite _failedInidcation;

		[SerializeField]
		private AnimationCurve _alphaCurve;

		[SerializeField]
		private GameObject _progress;

		private float _timer;

		private bool _isAnimationEnabled;

		private tk2dSprite _currentSprite;

		private ViralMode _prevMode;

		public override void Refresh(ScrollableAreaPoolItemData data)
		{
			base.Refresh(data);
			// _progress, _buttonText and the two indication sprites are single objects for the
			// whole row, so when a row holds several people the last person's mode decides their
			// final state.
			for (int i = 0; i < _data.Count; i++)
			{
				PersonDisplayData personDisplayData = _data[i] as PersonDisplayData;
				switch (personDisplayData.Mode)
				{
				case ViralMode.None:
					ResetAnimation();
					// The button stays hidden only for a person marked for invite who cannot be
					// invited.
					ChangeButtonState(!personDisplayData.Invite || personDisplayData.CanInvite);
					RefreshButtonText(personDisplayData.Invite);
					_progress.gameObject.SetActive(false);
					break;
				case ViralMode.Progress:
					// Only selected people show the spinner and, in the later states, an
					// indication.
					if (personDisplayData.Selected)
					{
						_progress.gameObject.SetActive(true);
					}
					else
					{
						_progress.gameObject.SetActive(false);
					}
					if (_currentSprite != null)
					{
						_currentSprite.gameObject.SetActive(false);
					}
					ChangeButtonState(false);
					break;
				case ViralMode.Success:
					if (personDisplayData.Selected)
					{
						ApplyAnimation(_succesIndication);
					}
					else
					{
						_succesIndication.gameObject.SetActive(false);
					}
					_progress.gameObject.SetActive(false);
					ChangeButtonState(false);
					break;
				case ViralMode.Failed:
					if (personDisplayData.Selected)
					{
						ApplyAnimation(_failedInidcation);
					}
					else
					{
						_failedInidcation.gameObject.SetActive(false);
					}
					_progress.gameObject.SetActive(false);
					ChangeButtonState(false);
					break;
				}
			}
			_buttonText.Commit();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			for (int i = 0; i < _buttons.Count; i++)
			{
				_buttons[i].OnClickUIItem += OnButtonClick;
			}
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			for (int i = 0; i < _buttons.Count; i++)
			{
				_buttons[i].OnClickUIItem -= OnButtonClick;
			}
		}

		private void OnButtonClick(tk2dUIItem obj)
		{
			int index = _buttons.IndexOf(obj);
			// The order of buttons in _buttons must match the order of people in the row data.
			FirePoolItemEvent(_data[index]);
		}

		private void RefreshButtonText(bool invite)
		{
			// An invite shows the ButtonNewgame text; otherwise the send-request text is shown.
			_buttonText.Text = LangManager.GetText((!invite) ? LangElement.ResultWindowSendreqest : LangElement.ButtonNewgame);
			_buttonText.Commit();
		}

		private void ChangeButtonState(bool isEnabled)
		{
			for (int i = 0; i < _buttons.Count; i++)
			{
				_buttons[i].gameObject.SetActive(isEnabled);
			}
		}

		private void ApplyAnimation(tk2dSprite sprite)
		{
			// The timer restarts only when switching sprites, so repeated refreshes in the same
			// state keep the fade running without a jump.
			if (_currentSprite != sprite)
			{
				if (_currentSprite != null)
				{
					_currentSprite.gameObject.SetActive(false);
				}
				_timer = 0f;
				_currentSprite = sprite;
			}
			if (!_currentSprite.gameObject.activeSelf)
			{
				_currentSprite.gameObject.SetActive(true);
			}
			_currentSprite = sprite;
			_isAnimationEnabled = true;
		}

		private void ResetAnimation()
		{
			// White restores the full alpha that the fade may have lowered.
			_succesIndication.color = Color.white;
			_failedInidcation.color = Color.white;
			if (_currentSprite != null)
			{
				_currentSprite.gameObject.SetActive(false);
			}
			_isAnimationEnabled = false;
		}

		private void Update()
		{
			if (_isAnimationEnabled)
			{
				// The alpha follows _alphaCurve over one second. The timer then wraps to 0 and the
				// curve replays for as long as the animation stays enabled.
				if (_timer < 1f)
				{
					_timer += Time.deltaTime;
					_currentSprite.color = new Color
					{
						r = _currentSprite.color.r,
						g = _currentSprite.color.g,
						b = _currentSprite.color.b,
						a = _alphaCurve.Evaluate(_timer)
					};
				}
				else
				{
					_timer = 0f;
				}
			}
		}
	}
}
