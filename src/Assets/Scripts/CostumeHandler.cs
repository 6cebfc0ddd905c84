/*
 * Shows a costume sprite on one party slot's character. When that slot is prepared, the sprite is
 * placed at a fixed offset from the character's sunglasses point if the costume suits the current
 * area. It is hidden when the slot is hit or play ends. During play, a tagged coroutine bobs it up
 * and down.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;

/// <summary>
/// Of these fields, this class reads only isEventCostume and icon.
/// </summary>
[System.Serializable]
public class CostumeData
{
    public bool isEventCostume;
    public string area;
    public Sprite icon;
}

public class CostumeHandler : MonoBehaviour
{
    public int dogeIndex;
    public CostumeData curCostume;
    private Vector3 offsetFromSunglassesPoint = new Vector3(-0.1f, 0.775f, 0);
    private SpriteRenderer spriteRend;
    private string moveTag;

    private void Awake()
    {
        moveTag = GetHashCode() + "Move";
        spriteRend = GetComponent<SpriteRenderer>();
        DogeParty.OnPrepareDoge += Show;
        DogeParty.OnDogeHit += Hide;
        GameStateManager.OnGameNotInGame += Hide;
        GameStateManager.OnGameInGame += StartFloat;
        GameStateManager.OnGameNotInGame += EndFloat;
    }

    private void StartFloat()
    {
        Timing.KillCoroutines(moveTag);
        Timing.RunCoroutine(Float(), moveTag);
    }

    private void EndFloat()
    {
        Timing.KillCoroutines(moveTag);
    }

    /// <summary>
    /// Waits 1.5 s, then loops: up 0.15 over 0.25 s, back down over 0.25 s, then a 0.75 s pause, so
    /// one bob cycle takes 1.25 s. The moves share moveTag, so EndFloat stops them too.
    /// </summary>
    private IEnumerator<float> Float()
    {
        yield return Timing.WaitForSeconds(1.5f);

        // This position is read after the delay, so any position set during the wait becomes the
        // center of the bob.
        Vector3 origPos = transform.localPosition;
        while (true)
        {
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(Auto.MoveTo(transform, new Vector3(origPos.x, origPos.y + 0.15f, origPos.z), 0.25f, EaseType.Linear, moveTag), moveTag));
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(Auto.MoveTo(transform, origPos, 0.25f, EaseType.Linear, moveTag), moveTag));
            yield return Timing.WaitForSeconds(0.75f);
        }
    }

    private void Show(int id, DogeData data, bool isRevive)
    {
        if (id == dogeIndex)
        {
            // Shows the costume only when data exists and the costume kind matches the area: a
            // regular costume in a non-event area, or an event costume in the area whose
            // lower-cased name is "christmas". For example, a regular costume in an event area is
            // hidden.
            if (data != null &&
                ((!curCostume.isEventCostume && !AreaManager.i.GetArea().eventArea) ||
                (curCostume.isEventCostume && AreaManager.i.GetArea().name.ToLower().Equals("christmas"))))
            {
                Show(data.sunglassesPoint);
            }
            else
                Hide();
        }
    }

    private void Show(Vector3 point)
    {
        transform.localPosition = new Vector3(point.x + offsetFromSunglassesPoint.x, point.y + offsetFromSunglassesPoint.y, point.z + offsetFromSunglassesPoint.z);
        spriteRend.sprite = curCostume.icon;
        spriteRend.enabled = true;
    }

    /// <summary>
    /// The second flag is ignored; only the slot id decides.
    /// </summary>
    private void Hide(int id, bool toPrevPos)
    {
        if (id == dogeIndex)
            Hide();
    }

    private void Hide()
    {
        spriteRend.enabled = false;
    }
}
