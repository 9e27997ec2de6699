/*
 * Shows one dialogue line with speaker name, face sprite and typewriter text, driven by a small
 * state machine. SetDialogue enters Typing, Update moves to TypeFinished once the typewriter
 * stops, and a click skips the typing or, once finished, hides the arrow and goes Idle. Init must
 * run first, because it binds the child widgets every other method uses.
 */
using UnityEngine;

namespace Scenario.ScenarioUI
{
	public class DialogueUI : MonoBehaviour
	{
		private UIPanel dialoguePanel;

		private Transform position;
		private UILabel nameLabel;
		private UILabel textLabel;
		private UISprite faceSprite;
		private UISprite nextArrow;

		private TypewriterEffect typewriter;

		public enum State
		{
			null_,
			Typing,
			TypeFinished,
			Idle
		}

		public State state = State.null_;

		public void Init()
		{
			dialoguePanel = GetComponent<UIPanel>();

			position = GameUtil.Bind<Transform>(transform, "Position");
			nameLabel = GameUtil.Bind<UILabel>(position, "Label_Name");
			textLabel = GameUtil.Bind<UILabel>(position, "Label_Text");
			faceSprite = GameUtil.Bind<UISprite>(position, "Spr_Face");
			nextArrow = GameUtil.Bind<UISprite>(position, "Spr_Arrow");

			typewriter = textLabel.GetComponent<TypewriterEffect>();

			Clear();
		}

		void Update()
		{
			switch(state)
			{
				case State.Typing:
					// The next arrow stays hidden while text is typing.
					if(nextArrow.gameObject.activeSelf)
					{
						nextArrow.gameObject.SetActive(false);
					}

					if(typewriter.isActive == false)
					{
						state = State.TypeFinished;
					}
					break;
				case State.TypeFinished:
					if(nextArrow.gameObject.activeSelf == false)
					{
						nextArrow.gameObject.SetActive(true);
						typewriter.enabled = false;
					}
					break;
			}
		}

		public void OnClick()
		{
			switch(state)
			{
				case State.Typing:
					// Skipping jumps straight to TypeFinished, so the next Update shows the arrow.
					typewriter.Finish();
					state = State.TypeFinished;
					break;
				case State.TypeFinished:
					// Idle lets callers polling GetState see that the line was read; clicks in
					// Idle or null_ do nothing.
					nextArrow.gameObject.SetActive(false);
					state = State.Idle;
					break;
			}
		}

		public void SetPosition(Vector2 pos)
		{
			position.localPosition = pos;
		}

		public void SetFace(string face)
		{
			faceSprite.spriteName = face;
			// A null or empty face name makes the sprite transparent.
			faceSprite.alpha = string.IsNullOrEmpty(face) ? 0 : 1;
		}

		public void SetDialogue(string name, string text)
		{
			nameLabel.text = name;
			textLabel.text = text;

			typewriter.enabled = true;
			typewriter.ResetToBeginning();
			dialoguePanel.alpha = 1;
			state = State.Typing;
		}

		public State GetState()
		{
			return state;
		}

		public void Clear()
		{
			nameLabel.text = string.Empty;
			textLabel.text = string.Empty;
			faceSprite.alpha = 0;
			nextArrow.gameObject.SetActive(false);
			// Returns to null_, a state Update ignores.
			dialoguePanel.alpha = 0;
			state = State.null_;
		}
	}
}
