// Replacement for TMPro.TextMeshPro (TextMesh Pro): a world-space text component; state only, see TMP_Text.
namespace TMPro
{
    public class TextMeshPro : TMP_Text
    {
    }
}
