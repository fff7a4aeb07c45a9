/*
 * Holds one in-game email: localization keys for the sender, topic and content, its read and
 * answer state, and the translation parameters filled into the topic and content.
 * ParametersToArray and LoadParameters convert those parameters to and from a plain string[][] so
 * they can be stored and rebuilt.
 */
using I2.Loc;
using UnityEngine;

public class Email
{
    public string NameKey;
    public string SurnameKey = "";
    public string TopicID;
    public string ContentID;
    public bool Read;
    public bool DoNotBlockAnswer;
    public bool Answered;
    public string AnswerText = "";
    public EmailAnswer Answer;
    public string HumansKey = "";
    public TranslationParameter[] TopicParameters;
    public TranslationParameter[] ContentParameters;

    /// <summary>
    /// Returns four arrays whose keys and values share an index, and a null parameter set gives two
    /// empty arrays. Example: one topic parameter with key k and value v and no content parameters
    /// yields [[k],[v],[],[]].
    /// </summary>
    public string[][] ParametersToArray()
    {
        string[][] paramsTo2Dim = new string[4][];
        //[0] - TopicParameters Keys
        //[1] - TopicParameters Values
        //[2] - ContentParameters Keys
        //[3] - ContentParameters Values

        if (TopicParameters != null)
        {
            paramsTo2Dim[0] = new string[TopicParameters.Length];
            paramsTo2Dim[1] = new string[TopicParameters.Length];
            for (int i = 0; i < TopicParameters.Length; i++)
            {
                paramsTo2Dim[0][i] = TopicParameters[i].Key;
                paramsTo2Dim[1][i] = TopicParameters[i].Value;
            }
        }
        else
        {
            paramsTo2Dim[0] = new string[0];
            paramsTo2Dim[1] = new string[0];
        }

        if (ContentParameters != null)
        {
            paramsTo2Dim[2] = new string[ContentParameters.Length];
            paramsTo2Dim[3] = new string[ContentParameters.Length];
            for (int i = 0; i < ContentParameters.Length; i++)
            {
                paramsTo2Dim[2][i] = ContentParameters[i].Key;
                paramsTo2Dim[3][i] = ContentParameters[i].Value;
            }
        }
        else
        {
            paramsTo2Dim[2] = new string[0];
            paramsTo2Dim[3] = new string[0];
        }
        
        return paramsTo2Dim;
    }

    /// <summary>
    /// Reverses ParametersToArray. It expects at least four arrays, with each values array no
    /// shorter than its keys array. Both fields are replaced, so a null set that was stored as
    /// empty comes back as an empty array, not null.
    /// </summary>
    public void LoadParameters(string[][] parameters)
    {
        TranslationParameter[] topicParameters = new TranslationParameter[parameters[0].Length];
        TranslationParameter[] contentParameters = new TranslationParameter[parameters[2].Length];

        for (int i = 0; i < parameters[0].Length; i++)
        {
            topicParameters[i] = new TranslationParameter(parameters[0][i], parameters[1][i]);
        }
        
        for (int i = 0; i < parameters[2].Length; i++)
        {
            contentParameters[i] = new TranslationParameter(parameters[2][i], parameters[3][i]);
        }

        TopicParameters = topicParameters;
        ContentParameters = contentParameters;
    }
}
