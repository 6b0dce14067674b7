/*
 * Plays an entry parade each time the panel is enabled. Every slot and the tank are first pushed
 * off to the left at x = -1000. The tank then slides to x = 0 over 1.5 s, and the slots are
 * launched one by one, slotDelay seconds apart, each easing back to its recorded position in its
 * own coroutine. After a 1 s pause the tank drives off to x = 1000 and is hidden. Slot home
 * positions are recorded once in targetPositions and reused on every later enable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementsPanelAnimation : MonoBehaviour
{
    public GameObject paradeTank;
    public List<GameObject> achievementSlots;

    public float animationSpeed = 200f;
    public float slotDelay = 0.1f;

    private List<Vector2> targetPositions;
    private RectTransform tankRect;

    /// <summary>
    /// OnEnable fires on every activation, so each reopening of the panel restarts the whole
    /// parade.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine(ParadeAnimation());
    }

    IEnumerator ParadeAnimation()
    {
        if (paradeTank == null || achievementSlots == null || achievementSlots.Count == 0)
        {
            Debug.Log("Отсутствуют компоненты для анимации!");
            yield break;
        }

        tankRect = paradeTank.GetComponent<RectTransform>();

        // Built once, on the first parade, so a parade cut short by closing the panel does not save
        // half-moved positions. Built in slot order so index i of targetPositions always matches
        // achievementSlots[i]; null slots and slots without a RectTransform get Vector2.zero to keep
        // the indices aligned.
        if (targetPositions == null)
        {
            targetPositions = new List<Vector2>();
            foreach (var slot in achievementSlots)
            {
                if (slot != null)
                {
                    RectTransform rect = slot.GetComponent<RectTransform>();
                    if (rect != null)
                    {
                        targetPositions.Add(rect.anchoredPosition);
                    }
                    else
                    {
                        targetPositions.Add(Vector2.zero);
                    }
                }
                else
                {
                    targetPositions.Add(Vector2.zero);
                }
            }
        }

        // Each slot keeps its y and moves to x = -1000, so it later slides in horizontally; slots
        // without a RectTransform are left where they are.
        foreach (var slot in achievementSlots)
        {
            if (slot != null)
            {
                RectTransform slotRect = slot.GetComponent<RectTransform>();
                if (slotRect != null)
                {
                    Vector2 newPos = slotRect.anchoredPosition;
                    newPos.x = -1000;
                    slotRect.anchoredPosition = newPos;
                    slot.SetActive(true);
                }
            }
        }

        if (paradeTank != null && tankRect != null)
        {
            Vector2 tankStartPos = tankRect.anchoredPosition;
            tankStartPos.x = -1000;
            tankRect.anchoredPosition = tankStartPos;
            paradeTank.SetActive(true);
        }

        yield return new WaitForSeconds(0.2f);

        float timer = 0f;
        float paradeTime = 1.5f;
        Vector2 startTankPos = tankRect.anchoredPosition;
        Vector2 midTankPos = new Vector2(0, startTankPos.y);

        // Движение танка в центр
        while (timer < paradeTime)
        {
            timer += Time.deltaTime;
            // On the last frame progress can pass 1 (timer 1.51 gives about 1.007), but
            // Vector2.Lerp clamps t to [0,1], so the tank stops exactly at x = 0.
            float progress = timer / paradeTime;

            if (paradeTank != null && tankRect != null)
            {
                tankRect.anchoredPosition = Vector2.Lerp(startTankPos, midTankPos, progress);
            }

            yield return null;
        }

        // Запускаем ячейки
        for (int i = 0; i < achievementSlots.Count; i++)
        {
            // Null slots are skipped with no delay, so they leave no gap in the launch rhythm.
            if (achievementSlots[i] != null && i < targetPositions.Count)
            {
                // MoveToTarget is started, not awaited, so flights overlap: with slotDelay 0.1 and
                // a 0.8 s flight, slot k starts at k × 0.1 s while earlier slots are still moving.
                StartCoroutine(MoveToTarget(achievementSlots[i], targetPositions[i]));
                yield return new WaitForSeconds(slotDelay);
            }
        }

        // The last slot gets slotDelay plus this 1 s, more than its 0.8 s flight, before the tank
        // leaves.
        yield return new WaitForSeconds(1f);

        // Уход танка
        timer = 0f;
        float exitTime = 1f;
        // The exit point mirrors the start at x = 1000 and keeps the tank's current y.
        Vector2 exitTarget = new Vector2(1000, tankRect.anchoredPosition.y);
        startTankPos = tankRect.anchoredPosition;

        while (timer < exitTime)
        {
            timer += Time.deltaTime;
            float progress = timer / exitTime;

            if (paradeTank != null && tankRect != null)
            {
                tankRect.anchoredPosition = Vector2.Lerp(startTankPos, exitTarget, progress);
            }

            yield return null;
        }

        if (paradeTank != null)
        {
            paradeTank.SetActive(false);
        }
    }

    /// <summary>
    /// Eases one slot from wherever it is now to targetPos over 0.8 s, then snaps it exactly onto
    /// the target.
    /// </summary>
    IEnumerator MoveToTarget(GameObject slot, Vector2 targetPos)
    {
        if (slot == null) yield break;

        RectTransform rect = slot.GetComponent<RectTransform>();
        if (rect == null) yield break;

        Vector2 startPos = rect.anchoredPosition;
        float journeyTime = 0.8f;
        float timer = 0f;

        while (timer < journeyTime)
        {
            timer += Time.deltaTime;
            float progress = timer / journeyTime;

            // SmoothStep eases the start and end of the flight: 0.25 becomes 0.15625 and 0.5 stays
            // 0.5.
            progress = Mathf.SmoothStep(0, 1, progress);

            if (rect != null)
            {
                rect.anchoredPosition = Vector2.Lerp(startPos, targetPos, progress);
            }

            yield return null;
        }

        if (rect != null)
        {
            rect.anchoredPosition = targetPos;
        }
    }
}
