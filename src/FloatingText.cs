/*
 * Plays a short popup on the child named Text: the text drifts, grows and fades each frame, and
 * when lifeTime runs out its position and scale are reset and the object deactivates, so enabling
 * it again replays the effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloatingText : MonoBehaviour
{
    public float lifeTime;
    public float speed;

    Text text;
    float lifeLeft;
    Vector3 originalScale;
    Color32 originalColor;

    void Awake()
    {
        text = transform.Find("Text").GetComponent<Text>();
        lifeLeft = lifeTime;
        originalScale = text.transform.localScale;
        originalColor = text.color;
    }

    void OnEnable()
    {
        lifeLeft = lifeTime;
        text.transform.localPosition = Vector3.zero;
        text.transform.localScale = originalScale;
    }


    void Update()
    {

        lifeLeft -= Time.deltaTime;
        if (lifeLeft > 0)
        {
            text.transform.Translate(Vector3.up * speed * -10 * Time.deltaTime);
            // The blend factor rises from 0 to 1 over the lifetime and is applied to the current
            // values each frame, so growth and fading compound and the text approaches full
            // transparency at the end.
            text.transform.localScale = Vector3.Lerp(text.transform.localScale, text.transform.localScale * 1.2f, (lifeTime - lifeLeft) / lifeTime);
            text.color = Color32.Lerp(text.color, new Color32(0, 0, 0, 0), (lifeTime - lifeLeft) / lifeTime) ;
        }
        else
        {
            text.transform.localPosition = Vector3.zero;
            text.transform.localScale = originalScale;
            gameObject.SetActive(false);
        }

    }
}
