/*
 * Keeps a single beetle made from beetlePrefab and shows it wandering inside a panel.
 * OnPanelOpened reparents the beetle into the panel, places it at random and starts a movement
 * coroutine. OnPanelClosed hides the beetle and stops that coroutine. The loop also ends by itself
 * once the beetle is inactive or destroyed.
 */
using UnityEngine;
using System.Collections;

public class BeetleEffect : MonoBehaviour
{
    public GameObject beetlePrefab;
    public float moveSpeed = 1f;
    public float directionChangeTime = 2f;

    private GameObject currentBeetle;
    private Coroutine beetleRoutine;

    /// <summary>
    /// Creates an instance only if none exists. It starts inactive and unparented until
    /// OnPanelOpened takes it.
    /// </summary>
    public void SpawnBeetle()
    {
        if (currentBeetle != null) return;

        currentBeetle = Instantiate(beetlePrefab);
        currentBeetle.SetActive(false);
    }

    public void OnPanelOpened(Transform panelTransform)
    {
        if (currentBeetle == null)
        {

            Debug.Log("Жука нет, создаём нового");
            SpawnBeetle();
        }

        if (currentBeetle != null)
        {
            // Passing false keeps the local values, so the localPosition set below is measured
            // from the panel's pivot.
            currentBeetle.transform.SetParent(panelTransform, false);

            currentBeetle.SetActive(true);

            // Устанавливаем порядок отрисовки
            SpriteRenderer sr = currentBeetle.GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                sr.sortingOrder = 100;
            }

            // The random start (±200 by ±150) is only applied when the panel is a UI element.
            if (panelTransform.GetComponent<RectTransform>() != null)
            {
                float randomX = Random.Range(-200f, 200f);
                float randomY = Random.Range(-150f, 150f);
                currentBeetle.transform.localPosition = new Vector3(randomX, randomY, 0f);
            }

            // Stopping the old routine matters on reopening: two loops would each move the beetle
            // every frame, doubling its speed.
            if (beetleRoutine != null)
            {
                StopCoroutine(beetleRoutine);
            }

            beetleRoutine = StartCoroutine(BeetleMovement(panelTransform));
        }
    }

    public void OnPanelClosed()
    {
        if (currentBeetle != null)
        {
            currentBeetle.SetActive(false);
            if (beetleRoutine != null)
            {
                StopCoroutine(beetleRoutine);
                beetleRoutine = null;
            }
        }
    }

    IEnumerator BeetleMovement(Transform panelTransform)
    {
        if (currentBeetle == null) yield break;

        Vector2 direction = Random.insideUnitCircle.normalized;
        float changeTimer = 0f;
        RectTransform panelRect = panelTransform.GetComponent<RectTransform>();

        while (currentBeetle != null && currentBeetle.activeSelf)
        {
            changeTimer += Time.deltaTime;

            // Every directionChangeTime seconds a new random unit direction is picked, and the
            // sprite turns to face it: (0, 1) gives 90°.
            if (changeTimer >= directionChangeTime)
            {
                direction = Random.insideUnitCircle.normalized;
                changeTimer = 0f;

                float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
                currentBeetle.transform.rotation = Quaternion.Euler(0, 0, angle);

            }

            Vector3 newPos = currentBeetle.transform.localPosition;
            newPos += new Vector3(direction.x, direction.y, 0) * moveSpeed * Time.deltaTime;

            if (panelRect != null)
            {
                // Bounds leave a 50-unit margin: an 800-wide panel gives maxX = 350.
                float maxX = panelRect.rect.width / 2f - 50f;
                float maxY = panelRect.rect.height / 2f - 50f;

                newPos.x = Mathf.Clamp(newPos.x, -maxX, maxX);
                newPos.y = Mathf.Clamp(newPos.y, -maxY, maxY);

                // Touching an edge flips that axis so the beetle bounces back. Rotation is only
                // updated at the timed turns.
                if (newPos.x <= -maxX || newPos.x >= maxX) direction.x *= -1;
                if (newPos.y <= -maxY || newPos.y >= maxY) direction.y *= -1;
            }

            currentBeetle.transform.localPosition = newPos;
            yield return null;
        }
    }
}
