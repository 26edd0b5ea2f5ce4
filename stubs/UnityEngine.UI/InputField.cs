// Stand-in for UnityEngine.UI.InputField: the entered text (cut to characterLimit) shown in its text
// component; a change raises onValueChanged, ending the edit raises onEndEdit.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		public enum ContentType
		{
			Standard,
			Password
		}

		public enum InputType
		{
			Standard,
			Password
		}

		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		[Serializable]
		public class SubmitEvent : UnityEvent<string>
		{
		}

		[SerializeField]
		protected string m_Text = string.Empty;

		public Text textComponent;
		public int characterLimit;
		public ContentType contentType;
		public InputType inputType;
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public SubmitEvent onEndEdit = new SubmitEvent();

		public bool isFocused { get; private set; }

		public string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? string.Empty;
				if (characterLimit > 0 && v.Length > characterLimit)
				{
					v = v.Substring(0, characterLimit);
				}
				if (m_Text == v)
				{
					return;
				}
				m_Text = v;
				if (textComponent != null)
				{
					textComponent.text = inputType == InputType.Password || contentType == ContentType.Password ? new string('*', v.Length) : v;
				}
				onValueChanged.Invoke(m_Text);
			}
		}

		public void ActivateInputField()
		{
			if (IsActive() && IsInteractable())
			{
				isFocused = true;
			}
		}

		/// <summary>Ends the edit; onEndEdit gets the text when the field was being edited.</summary>
		public void DeactivateInputField()
		{
			if (isFocused)
			{
				isFocused = false;
				onEndEdit.Invoke(m_Text);
			}
		}

		public override void OnSelect(BaseEventData eventData)
		{
			base.OnSelect(eventData);
			ActivateInputField();
		}
	}
}
