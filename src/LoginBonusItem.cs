/*
 * A single day cell in the login bonus grids. InitItem builds the reward icon from either a
 * regular or an event bonus entry and stores the shared get animator and the row's y. SetStatus
 * first hides all three overlays and the get image, then enables the ones for the requested state,
 * so each call fully replaces the previous look. The Getting state also moves the shared animator
 * over this cell and plays the login bonus sound effect. InitItem must have run before Getting is
 * set, because it supplies the animator.
 */
using Icon;
using static NwDataHome.OutParameter;
using UnityEngine;
using UnityEngine.UI;

public class LoginBonusItem : MonoBehaviour
{
    /// <summary>
    /// NotGet is not yet earned, Current is today's reward, Getting is today's reward being
    /// claimed, and Geted is already received.
    /// </summary>
    public enum State
    {
        NotGet,
        Current,
        Getting,
        Geted
    }

    [SerializeField]
    private float iconPosY;
    [SerializeField]
    private GameObject iconRoot;
    [SerializeField]
    private IconBoard iconBase;
    [SerializeField]
    private GameObject getObject;
    [SerializeField]
    private GameObject notGetObject;
    [SerializeField]
    private GameObject currentObject;
    [SerializeField]
    private Image getImage;

    private Animator getAnime;
    /// <summary>
    /// Local y of the row this cell was placed in, as passed by the popup controller.
    /// </summary>
    private float getObjPosY;

    public void InitItem(LoginBonusData.Bonus bonus, Animator anime, float posY)
    {
        var item = Instantiate(iconBase);
        // Regular entries cast item_type to int, while the event overload passes it unchanged.
        item.SetData((int)bonus.item_type, bonus.item_id, bonus.item_count);

        item.transform.SetParent(iconRoot.transform);
        // The icon is shown at 80% size and raised by iconPosY from the root's origin.
        item.transform.localScale = Vector3.one * 0.8f;
        item.transform.localPosition = Vector3.zero;
        var sp = item.transform.localPosition;
        sp.y += iconPosY;
        item.transform.localPosition = sp;

        this.getAnime = anime;
        this.getObjPosY = posY;
    }
    /// <summary>
    /// Same steps as the overload above, for an event bonus entry.
    /// </summary>
    public void InitItem(EventLoginBonus.Bonus bonus, Animator anime, float posY)
    {
        var item = Instantiate(iconBase);
        item.SetData(bonus.item_type, bonus.item_id, bonus.item_count);

        item.transform.SetParent(iconRoot.transform);
        item.transform.localScale = Vector3.one * 0.8f;
        item.transform.localPosition = Vector3.zero;
        var sp = item.transform.localPosition;
        sp.y += iconPosY;
        item.transform.localPosition = sp;

        this.getAnime = anime;
        this.getObjPosY = posY;
    }
    public void SetStatus(LoginBonusItem.State status)
    {
        getObject.SetActive(false);
        notGetObject.SetActive(false);
        currentObject.SetActive(false);
        getImage.enabled = false;

        switch (status)
        {
            case State.NotGet:
                notGetObject.SetActive(true);
                break;
            case State.Current:
                currentObject.SetActive(true);
                break;
            case State.Getting:
                // The animator is shared by all cells, so it ends up over whichever cell entered
                // Getting last.
                getAnime.gameObject.SetActive(true);
                var pos = transform.localPosition;
                // The y is the cell's local y plus iconPosY plus the row's y. For example, a cell
                // at y 0 with iconPosY 10 in a row at y -50 puts the animation at y -40.
                pos.y += iconPosY + getObjPosY;
                getAnime.gameObject.transform.localPosition = pos;
                getObject.SetActive(false);
                getImage.enabled = false;
                // The current frame stays visible under the get animation.
                currentObject.SetActive(true);
                SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(CRI.Adx2.SoundSe.se_loginbonus_01);
                break;
            case State.Geted:
                getObject.SetActive(true);
                getImage.enabled = true;
                break;
        }
    }
}
