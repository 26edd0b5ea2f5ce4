using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

/// <summary>
/// Home view for the table area. Each button only switches the menu.
/// </summary>
public class TableTopController : MenuObject
{
	// table button.
	[SerializeField]
	private Button tableButton = null;

	// collection button.
	[SerializeField]
	private Button collectionButton = null;

	// Use this for initialization
	void Start()
	{
		// to table transition.
		tableButton.OnClickAsObservable()
				   .Subscribe(_ =>
		{
			Menu.Instance.ChangeMenu(MenuType.CardTable);
		}).AddTo(gameObject);

		// to collection list.
		collectionButton.OnClickAsObservable()
						.Subscribe(_ =>
		{
			Menu.Instance.ChangeMenu(MenuType.CollectionList);
		}).AddTo(gameObject);
	}
}
