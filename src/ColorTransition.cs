/*
 * Fades the sprite between colors picked at random from ten presets. Every 10 realtime seconds a
 * coroutine makes the previous target the new start, sets a new target and resets t. Update then
 * blends from start to target over transitionDuration seconds. Each coroutine starts the next one
 * before it ends, so the cycle lasts as long as the object does.
 */
using System.Collections;
using UnityEngine;

public class ColorTransition : MonoBehaviour
{
    SpriteRenderer sr;
    Color startColor;
    Color endColor;

    private float t;
    private Color[] colors;
    private float transitionDuration = 2;
    
    void Start()
    {
        colors = new Color[10];

        colors[0] = Color.white;
        colors[1] = Color.yellow;
        colors[2] = Color.red;
        colors[3] = new Color(149/255.0f, 187/255.0f, 1f); //blue
        colors[4] = new Color(155/255.0f, 155/255.0f, 0f); //kinda mustard
        colors[5] = Color.cyan;
        colors[6] = Color.gray;
        colors[7] = new Color(244/255.0f, 164/255.0f, 96/255.0f); //brown
        colors[8] = new Color(73/255.0f, 49/255.0f, 28/255.0f);
        colors[9] = new Color(182/255.0f, 172/255.0f, 164/255.0f); //gray

        sr = GetComponent<SpriteRenderer>();

        startColor = Color.white;
        endColor = Color.white;
        // The first color is picked now but only applied after the 10-second wait. Both start and
        // end are white until then.
        StartCoroutine(ChangeColors(10, colors[Random.Range(0, 10)]));
    }

    private IEnumerator ChangeColors(float delay, Color nextColor)
    {
        yield return new WaitForSecondsRealtime(delay);
        
        startColor = endColor;
        endColor = nextColor;
        t = 0;
        // Random.Range with int bounds excludes the upper bound, so the index is 0 to 9. The same
        // color can be picked twice in a row.
        StartCoroutine(ChangeColors(delay, colors[Random.Range(0, 10)]));
    }
   

    private void Update()
    {
        // Once t passes 1 nothing changes, and the sprite keeps its last blended color until the
        // coroutine resets t.
        if (t > 1) return;

        sr.color = Color.Lerp(startColor, endColor, t);

        // At 50 frames a second, t grows by 0.01 per frame, so a blend takes about 100 frames, or
        // 2 seconds.
        if (t < 1) t += Time.deltaTime / transitionDuration;
    }
}
