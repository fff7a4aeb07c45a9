using System;
using System.Collections.Generic;
using System.Text.Json;
using Game.Databases.Upgrades;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;

namespace Player
{
    /// <summary>
    /// What the animal-care jobs instantiate, composed from what the code names: the food and water bowls and the
    /// food packs (ItemsFiles' "Prefabs/&lt;id&gt;"), the wound and the tick WoundsSystem puts on an animal, and the
    /// disease prefabs DiseasesDatabase lists (from Resources/Diseases/Diseases.json).
    /// </summary>
    public static class CarePrefabs
    {
        /// <summary>Registers the care items' prefabs by their Resources path.</summary>
        public static void Register()
        {
            Resources.RegisterPrefab("Prefabs/" + ItemID.Accessories_FoodBowl, () => FoodBowl().gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Accessories_WaterBowl, () => WaterBowl().gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Food_Cat_Food_lvl1, () => FoodPack(ItemID.Food_Cat_Food_lvl1, FoodType.CatFoodLvl1).gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Food_Dog_Food_lvl1, () => FoodPack(ItemID.Food_Dog_Food_lvl1, FoodType.DogFoodLvl1).gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Medical_StuckPlaster, () => Prefabs.Item(ItemID.Medical_StuckPlaster, ItemType.Medical).gameObject);
        }

        /// <summary>A care item's root (Prefabs.Item): its ItemInfo, a body to pick up, a sound, the T on it.</summary>
        public static T Item<T>(ItemID id, ItemType type, InteractableTypes interactable, Transform parent = null) where T : Interactable
            => Prefabs.Item<T>(id, type, interactable, new Vector3(0.4f, 0.15f, 0.4f), sound: true, parent: parent);

        /// <summary>
        /// The food bowl: bought empty (a bowl holds one food type: a pack poured into a bowl of another food empties it
        /// and fills it anew); its food mesh grows as it fills.
        /// </summary>
        public static FoodBowl FoodBowl(Transform parent = null) => FoodBowl<FoodBowl>(ItemID.Accessories_FoodBowl, parent);

        /// <summary>A food bowl of a kind (the plain bowl, the automatic dispenser's), composed as the plain one (a prefab, or a part of parent).</summary>
        public static T FoodBowl<T>(ItemID id, Transform parent = null) where T : FoodBowl
        {
            T bowl = Item<T>(id, ItemType.Accessorie, InteractableTypes.FoodBowl, parent);
            Prefabs.SetField(bowl, "_foodAmount", 0);
            Prefabs.SetField(bowl, "_foodObj", Prefabs.Child<Transform>(bowl.gameObject, "Food"));
            Prefabs.SetField(bowl, "_eatingParticle", Prefabs.Child<ParticleSystem>(bowl.gameObject, "Eating Particle"));
            Prefabs.SetField(bowl, "_dropPos", Prefabs.Child<Transform>(bowl.gameObject, "Drop Position").gameObject);
            bowl.gameObject.AddComponent<Animator>();
            if (parent == null)
            {
                Placeholders.FillHierarchy(bowl.gameObject);
            }
            return bowl;
        }

        /// <summary>The water bowl (full as bought, the code's default); its water mesh sinks as it empties.</summary>
        public static WaterBowl WaterBowl(Transform parent = null) => WaterBowl<WaterBowl>(ItemID.Accessories_WaterBowl, parent);

        /// <summary>A water bowl of a kind (the plain bowl, the automatic dispenser's), composed as the plain one (a prefab, or a part of parent).</summary>
        public static T WaterBowl<T>(ItemID id, Transform parent = null) where T : WaterBowl
        {
            T bowl = Item<T>(id, ItemType.Accessorie, InteractableTypes.WaterBowl, parent);
            Prefabs.SetField(bowl, "_waterObj", Prefabs.Child<Transform>(bowl.gameObject, "Water"));
            Prefabs.SetField(bowl, "_eatingParticle", Prefabs.Child<ParticleSystem>(bowl.gameObject, "Drinking Particle"));
            Prefabs.SetField(bowl, "_dropPos", Prefabs.Child<Transform>(bowl.gameObject, "Drop Position").gameObject);
            bowl.gameObject.AddComponent<Animator>();
            if (parent == null)
            {
                Placeholders.FillHierarchy(bowl.gameObject);
            }
            return bowl;
        }

        /// <summary>
        /// A food pack the shop sells: used on a bowl it is aimed at, it pours into it while the interaction is held;
        /// thrown out into a bin.
        /// </summary>
        public static FoodInfo FoodPack(ItemID id, FoodType food)
        {
            FoodInfo pack = Item<FoodInfo>(id, ItemType.Food, InteractableTypes.Default);
            pack.gameObject.AddComponent<AbleToThrowOut>();
            Prefabs.SetField(pack, "_foodType", food);
            pack.Interactions.Add(new Interaction("", InteractableTypes.FoodBowl, InteractionTypes.UseHeld));
            Animator animator = pack.gameObject.AddComponent<Animator>();
            // Enabled by a pour: its clip tips the pack (then pauses while it pours) and puts it back.
            animator.enabled = false;
            pack.gameObject.AddComponent<AnimatorClips>()
                .Add(null, (0.3f, nameof(FoodInfo.OnStartAnimation)), (0.6f, nameof(FoodInfo.OnEndAnimation)));
            Prefabs.SetField(pack, "_animator", animator);
            Prefabs.SetField(pack, "_foodParticle", Prefabs.Child<ParticleSystem>(pack.gameObject, "Food Particle"));
            Placeholders.FillHierarchy(pack.gameObject);
            return pack;
        }

        /// <summary>
        /// An animal's WoundsSystem gets one wound (a decal on a skin point) and one item to stick (a tick, its model
        /// the first child, which StuckItem shows); its state gets the starved and dehydrated perks from their data.
        /// </summary>
        public static void Wounds(GameObject animal)
        {
            // Each wound or stuck item takes a skin point of its own: the rig gets a few more.
            BonesListAnimal bones = animal.GetComponent<BonesListAnimal>();
            List<CharacteristicBone> points = (List<CharacteristicBone>)Prefabs.GetField(bones, "_characteristicBones");
            Transform rig = (Transform)Prefabs.GetField(bones, "_bonesParent");
            for (int i = 1; i <= 5; i++)
            {
                Transform point = Prefabs.Child<Transform>(rig.gameObject, "SkinPoint " + i);
                point.localPosition = new Vector3(i % 2 == 0 ? 0.15f : -0.15f, 0.3f, -0.3f + 0.12f * i);
                points.Add(new CharacteristicBone(CharacteristicBoneName.SkinPoint, point));
            }
            WoundsSystem wounds = animal.GetComponent<WoundsSystem>();
            GameObject wound = PlayerLoop.CreatePrefab("Wound");
            Prefabs.Child<DecalProjector>(wound, "Wound Decal");
            GameObject tick = PlayerLoop.CreatePrefab("Tick");
            Prefabs.Child<Transform>(tick, "Tick Model");
            Prefabs.SetField(wounds, "_woundsPref", new List<GameObject> { wound });
            Prefabs.SetField(wounds, "_itemsToStick", new List<GameObject> { tick });
            // The perks its state adds, from their data (saved by their fixed IDs).
            AnimalInternalState state = animal.GetComponent<AnimalInternalState>();
            Prefabs.SetField(state, "_starvedPerk", Resources.Load<AnimalPerk>("Perks/Starved"));
            Prefabs.SetField(state, "_dehydratedPerk", Resources.Load<AnimalPerk>("Perks/Dehydrated"));
        }

        /// <summary>
        /// Fills DiseasesDatabase from Resources/Diseases/Diseases.json: for each species field (_catDiseases...) a list
        /// of entries, each naming the Disease class, its weight, and the disease's own fields (type, medicine...).
        /// </summary>
        public static void Diseases(DiseasesDatabase database)
        {
            TextAsset data = Resources.Load<TextAsset>("Diseases/Diseases");
            if (database == null || data == null)
            {
                return;
            }
            using JsonDocument document = JsonDocument.Parse(data.text);
            foreach (JsonProperty species in document.RootElement.EnumerateObject())
            {
                System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(
                    typeof(DiseasesDatabase).GetField(species.Name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).FieldType);
                Type entryType = list.GetType().GetGenericArguments()[0];
                foreach (JsonElement entry in species.Value.EnumerateArray())
                {
                    Type type = typeof(Disease).Assembly.GetType(entry.GetProperty("Class").GetString());
                    Disease disease = (Disease)PlayerLoop.CreatePrefab(entry.GetProperty("DiseaseType").GetString()).AddComponent(type);
                    JsonFieldFiller.Fill(disease, entry);
                    Placeholders.FillHierarchy(disease.gameObject);
                    object waged = Activator.CreateInstance(entryType, true);
                    entryType.GetField("Disease").SetValue(waged, disease);
                    entryType.GetField("Wage").SetValue(waged, entry.GetProperty("Wage").GetSingle());
                    list.Add(waged);
                }
                Prefabs.SetField(database, species.Name, list);
            }
        }

        /// <summary>
        /// The adoption summary (Main): on AdoptionSummaryEvent it shows the human and the animal, rates the match and
        /// awards the reputation (and the bonus e-mail); its panels and texts are placeholders, its animator shows and hides it.
        /// </summary>
        public static AdoptionSummary AdoptionSummary(Scenes.SceneKit scene)
        {
            AdoptionSummary summary = scene.Add<AdoptionSummary>("Adoption Summary");
            Prefabs.SetField(summary, "_animator", summary.gameObject.AddComponent<Animator>());
            Prefabs.SetField(summary, "_audioSource", summary.gameObject.AddComponent<AudioSource>());
            return summary;
        }
    }
}
