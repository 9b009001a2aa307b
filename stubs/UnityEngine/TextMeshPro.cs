// Stand-in for TextMesh Pro: a text whose mesh has four vertices per character, so a script can
// colour each character as it would in Unity.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public struct TMP_CharacterInfo
    {
        public int vertexIndex;
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
    }

    public class TextMeshProUGUI : Graphic
    {
        const float Advance = 19.8f;
        [field: SerializeField] public string text { get; set; } = "";
        public Mesh mesh { get; } = new Mesh();
        public TMP_TextInfo textInfo { get; } = new TMP_TextInfo();

        public void ForceMeshUpdate()
        {
            int count = text.Length;
            var vertices = new Vector3[count * 4];
            var colors = new Color[count * 4];
            textInfo.characterCount = count;
            textInfo.characterInfo = new TMP_CharacterInfo[count];
            for (int i = 0; i < count; i++)
            {
                textInfo.characterInfo[i].vertexIndex = i * 4;
                for (int v = 0; v < 4; v++)
                {
                    vertices[i * 4 + v] = new Vector3((i + (v < 2 ? 0 : 1)) * Advance, v % 2 * Advance, 0f);
                    colors[i * 4 + v] = color;
                }
            }
            mesh.vertices = vertices;
            mesh.colors = colors;
        }
    }
}
