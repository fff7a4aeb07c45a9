/// <summary>
/// Loading data classes: most are empty, two carry a file name, and one carries a photo key with a
/// callback.
/// </summary>
public class FirstLoadGameEvent {}

public class SecondLoadGameEvent {
    public string FileName;
}

public class LoadingCompletedEvent {}

public class OnAllAnimalsLoaded {}

public class AnimalsDatabaseLoaded {
    public string FileName;
}

public class AskIfPhotoExistOnSceneEvent
{
    public string PhotoKey;
    public System.Action InvokeIfYes;
}

public class ReputationLoadedEvent {}
