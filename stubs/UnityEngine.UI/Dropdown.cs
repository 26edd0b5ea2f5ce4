// Stand-in for UnityEngine.UI.Dropdown: options and the chosen value (a change raises onValueChanged).
// A click shows the list as Unity builds it: a clone of the template named "Dropdown List" beside the
// template, with one toggle item per option; choosing an item sets the value and hides the list.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Dropdown : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class OptionData
		{
			public OptionData()
			{
			}

			public OptionData(string text)
			{
				this.text = text;
			}

			public string text { get; set; }

			public Sprite image { get; set; }
		}

		[Serializable]
		public class DropdownEvent : UnityEvent<int>
		{
		}

		[SerializeField]
		private List<OptionData> m_Options = new List<OptionData>();

		[SerializeField]
		private int m_Value;

		private GameObject m_Dropdown;

		public RectTransform template;
		public Text captionText;
		public Image captionImage;
		public DropdownEvent onValueChanged = new DropdownEvent();

		public List<OptionData> options
		{
			get { return m_Options; }
			set { m_Options = value; RefreshShownValue(); }
		}

		public int value
		{
			get { return m_Value; }
			set
			{
				if (m_Options.Count == 0)
				{
					return;
				}
				int v = Mathf.Clamp(value, 0, m_Options.Count - 1);
				if (m_Value == v)
				{
					return;
				}
				m_Value = v;
				RefreshShownValue();
				onValueChanged.Invoke(m_Value);
			}
		}

		public void RefreshShownValue()
		{
			OptionData data = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value] : null;
			if (captionText != null)
			{
				captionText.text = data != null && data.text != null ? data.text : string.Empty;
			}
			if (captionImage != null)
			{
				captionImage.sprite = data != null ? data.image : null;
			}
		}

		public void AddOptions(List<OptionData> options)
		{
			m_Options.AddRange(options);
			RefreshShownValue();
		}

		public void ClearOptions()
		{
			m_Options.Clear();
			m_Value = 0;
			RefreshShownValue();
		}

		public void Show()
		{
			if (!IsActive() || !IsInteractable() || m_Dropdown != null || template == null)
			{
				return;
			}
			// No blocker is made here, so a click outside leaves the list open, unlike in Unity.
			m_Dropdown = CreateDropdownList(template.gameObject);
			m_Dropdown.name = "Dropdown List";
			m_Dropdown.transform.SetParent(template.parent, false);
			m_Dropdown.SetActive(true);
			Toggle item = m_Dropdown.GetComponentInChildren<Toggle>();
			if (item == null)
			{
				return;
			}
			for (int i = 0; i < m_Options.Count; i++)
			{
				int index = i;
				GameObject clone = Object.Instantiate(item.gameObject);
				clone.transform.SetParent(item.transform.parent, false);
				clone.name = "Item " + i + ": " + (m_Options[i].text ?? string.Empty);
				Text label = clone.GetComponentInChildren<Text>();
				if (label != null)
				{
					label.text = m_Options[i].text;
				}
				Toggle toggle = clone.GetComponent<Toggle>();
				toggle.isOn = i == m_Value;
				toggle.onValueChanged.AddListener(on => OnSelectItem(index));
			}
			item.gameObject.SetActive(false);
		}

		private void OnSelectItem(int index)
		{
			value = index;
			Hide();
		}

		public void Hide()
		{
			// The list is destroyed at once here; Unity fades it out and destroys it after a short
			// delay.
			if (m_Dropdown != null)
			{
				DestroyDropdownList(m_Dropdown);
			}
			m_Dropdown = null;
		}

		protected virtual GameObject CreateDropdownList(GameObject template)
		{
			return Object.Instantiate(template);
		}

		protected virtual void DestroyDropdownList(GameObject dropdownList)
		{
			Object.Destroy(dropdownList);
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			Show();
		}
	}
}
