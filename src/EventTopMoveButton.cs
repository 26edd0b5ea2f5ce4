/*
 * Sends the player to the event live top screen for one event: a click writes EventId into
 * EventLiveTopController.SelectEventId and then switches the menu, so the id is already set when
 * the switch runs.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;


public class EventTopMoveButton : MonoBehaviour
{
    [SerializeField]
    private Button eventTopMoveButton;

    public int EventId { get; set; }

    private void Start()
    {
        this.eventTopMoveButton.OnClickAsObservable()
            .TakeUntilDestroy(this.gameObject)
            .Subscribe(_ =>
            {
                EventLiveTopController.SelectEventId = this.EventId;
                SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.EventLiveTop);
            }).AddTo(this.gameObject);
    }
}
