// Stand-in for the iTween add-on: MoveTo moves an object to a position over a time.
using UnityEngine;

public class iTween : MonoBehaviour
{
    private Vector3 from;
    private Vector3 to;
    private float duration;
    private float elapsed;

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        var tween = target.AddComponent<iTween>();
        tween.from = target.transform.position;
        tween.to = position;
        tween.duration = time;
    }

    private void Update()
    {
        elapsed += Time.deltaTime;
        transform.position = duration > 0f ? Vector3.Lerp(from, to, elapsed / duration) : to;
        if (elapsed >= duration)
            Destroy(this);
    }
}
