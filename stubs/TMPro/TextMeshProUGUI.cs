// Replacement for TMPro.TextMeshProUGUI (TextMesh Pro): a UI text component; state only, see TMP_Text.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
