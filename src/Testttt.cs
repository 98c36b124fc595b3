/*
 * Shows on screen the dot product and the angle in degrees between the up vector and the
 * normalized world position of the pointer, both worked out again each frame.
 */
using UnityEngine;

public class Testttt : MonoBehaviour
{
    private Vector3 a, b;

    void Start()
    {
        a = Vector3.up;
        b = new Vector3(1, 1, 0);
    }

    void Update()
    {
        b = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10));
        b = b.normalized;
    }

    private void OnGUI()
    {
        float aDotB = Vector3.Dot(a, b); //点积：等于向量a和向量b模的积与二者夹角的余弦的积
        // Acos gives radians from 0 to π, which are scaled here to degrees from 0 to 180.
        float angle = Mathf.Acos(Vector3.Dot(a.normalized,b.normalized)) * (180 / Mathf.PI);

        GUIStyle style = new GUIStyle();
        style.fontSize = 40;

        GUILayout.Label("向量a，b的点积为：" + aDotB, style);
        GUILayout.Label("向量a，b的夹角为：" + angle, style);
    }
    //a.b=|a|*|b|cosα
    }
