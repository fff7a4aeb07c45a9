using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Player
{
    /// <summary>
    /// The trips out of the shelter, taken as the player takes them: the mounted horse ridden into the horse yard's zone
    /// (its MountedHorseDetector asks through MoveToHorseRiding), a dog on a leash walked into the park's zone (its
    /// DetectBoundAnimal asks through GoToPark), and the question answered OK. Each returns why the game does not go, or
    /// null once the scene change is under way.
    /// </summary>
    public static class Trips
    {
        public static string RideToHorseMap()
        {
            MoveToHorseRiding move = Object.FindObjectOfType<MoveToHorseRiding>();
            if (move == null)
            {
                return "No way to the horse yard here: the game rides there from the shelter";
            }
            MountedHorseDetector zone = move.GetComponent<MountedHorseDetector>();
            AnimalInfo horse = (AnimalInfo)Prefabs.GetField(zone, "_horseMounted");
            if (horse == null)
            {
                return "No horse is mounted: the game goes to the horse map only riding one";
            }
            return ThroughZone(zone, horse);
        }

        /// <summary>The dog the player has on the leash (the zone's bound animal); none, and the game does not go.</summary>
        public static string WalkToPark()
        {
            GoToPark go = Object.FindObjectOfType<GoToPark>();
            if (go == null)
            {
                return "No way to the park here: the game walks there from the shelter";
            }
            DetectBoundAnimal zone = go.GetComponent<DetectBoundAnimal>();
            AnimalInfo dog = (AnimalInfo)Prefabs.GetField(zone, "_animalBound");
            if (dog == null)
            {
                return "No dog is on the leash: the game walks to the park only with the dog the player has on one";
            }
            return ThroughZone(zone, dog);
        }

        /// <summary>
        /// The animal taken into the zone's box (the detector checks its bounds each frame) and the question answered OK;
        /// a notice in its place (saving locked) is closed, the animal taken back out and the trip refused.
        /// </summary>
        private static string ThroughZone(MonoBehaviour zone, AnimalInfo animal)
        {
            Vector3 from = animal.transform.position;
            animal.transform.position = ((BoxCollider)Prefabs.GetField(zone, "_coll")).bounds.center;
            if (!Boot.RunUntil(() => Object.FindObjectOfType<Notification>() != null, Boot.StepFrameLimit))
            {
                return "The zone asked nothing";
            }
            AnswerOk();
            Boot.RunFrames(1);
            if (Object.FindObjectOfType<Notification>() != null)
            {
                AnswerOk();
                animal.transform.position = from;
                Boot.RunFrames(1);
                return "Saving is locked: the game does not leave the shelter now";
            }
            return null;
        }

        private static void AnswerOk()
        {
            GameObject button = (GameObject)Prefabs.GetField(Object.FindObjectOfType<Notification>(), "_positiveButton");
            button.GetComponent<Button>().onClick.Invoke();
        }
    }
}
