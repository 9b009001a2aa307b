using UnityEngine;
using TMPro;

/// <summary>
/// Rebuilds the text mesh every frame and colours each character by time plus x position.
/// </summary>
public class RainbowText : MonoBehaviour
{
    public float speed = 1f;
    public float magnitude = 1f;

    private TextMeshProUGUI textMeshPro;
    private Mesh mesh;
    private Vector3[] vertices;
    private Color[] colors;

    void Awake()
    {
        textMeshPro = GetComponent<TextMeshProUGUI>();
    }

    void Update()
    {
        textMeshPro.ForceMeshUpdate();
        mesh = textMeshPro.mesh;
        vertices = mesh.vertices;
        colors = mesh.colors;

        for (int i = 0; i < textMeshPro.textInfo.characterCount; i++)
        {
            int vertexIndex = textMeshPro.textInfo.characterInfo[i].vertexIndex;
            // Only the first vertex's x picks the hue; with magnitude 1 a hue step of 1 spans one
            // unit. Mathf.Repeat keeps the value in 0..1, also for negative x.
            Color rainbowColor = Color.HSVToRGB(Mathf.Repeat(Time.time * speed + vertices[vertexIndex].x * magnitude, 1f), 1f, 1f);

            // Each visible character owns four vertices; all four get one colour so the glyph is
            // solid.
            colors[vertexIndex] = rainbowColor;
            colors[vertexIndex + 1] = rainbowColor;
            colors[vertexIndex + 2] = rainbowColor;
            colors[vertexIndex + 3] = rainbowColor;
        }

        mesh.colors = colors;
        textMeshPro.canvasRenderer.SetMesh(mesh);
    }
}
