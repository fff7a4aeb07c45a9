/*
 * Holds the game's localization term keys as static strings and turns them into display text
 * through the I2 Localization LocalizationManager. Each key is a category prefix joined with a
 * term name. The helper methods build keys from enums, IDs or stored names, pick random variants
 * for emails and adoption texts, and call the two Translate overloads. Translate looks a key up,
 * returns the key itself when no term exists, and then substitutes any parameters. Field
 * initializers read the prefixes above them, and static initializers run in textual order, so a
 * prefix must stay above every field that concatenates it. All fields are mutable statics, but
 * each derived key is computed once, so reassigning a prefix later does not change keys already
 * built from it.
 */
using System;
using System.Collections.Generic;
using Data.Animals;
using Data.Customs;
using I2.Loc;
using Infrastructure.Financial;
using Medicine_mini_game_scripts_new.Finished;
using Medicine_mini_game_scripts_new.Finished.Products;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Static and internal, so every caller in the assembly shares the same key values. The extension
/// methods here work on ItemID, SamplerType, Diseases, Medicine, AnimalType, AnimalInfo, Human and
/// plain strings.
/// </summary>
internal static class TranslationKeys
{
    /// <summary>
    /// Used by GetAnimalStatusKey and PositivePerks, so a status word such as Calm becomes 'Animal
    /// Status/Calm'. GetKnowAnimalBetterToKnow near the end writes the same text out literally and
    /// would not follow a change to this field.
    /// </summary>
    public static string AnimalStatusPrefix = "Animal Status/";

    public static string DescriptionSuffix = "/Description";

    /// <summary>
    /// Declared before every field that reads it. A static initializer that reads a field not yet
    /// initialized sees null, and string concatenation turns that null into an empty string. The
    /// prefix would then silently drop out of the key.
    /// </summary>
    private static string _tooltipPrefix = "Tooltips/";

    private static string _itemIDPrefix = "Items Names/";
    private static string _itemDescriptionPrefix = "Items Description/";
    private static string _menuPrefix = "Menu/";
    private static string _missionPrefix = "Missions/";
    private static string _notificationPrefix = "Notifications/";

    private static string _buildModePrefix = "Build Mode/";
    private static string _medicinePrefix = "MEDICINE/";
    /// <summary>
    /// Nested prefix that evaluates to 'Notifications/Animal Warnings/', so VerySick further down
    /// becomes 'Notifications/Animal Warnings/Very sick'. It depends on _notificationPrefix being
    /// initialized first, which the declaration order ensures.
    /// </summary>
    private static string _animalWarningsPrefix = _notificationPrefix + "Animal Warnings/";

    /// <summary>
    /// Root of every mail key: sender, topic, answer, content, adoption, domains and the mail
    /// scheme all start with 'Maile/' spelled exactly like this. A term whose name uses any other
    /// spelling is not found, and Translate then returns the raw key.
    /// </summary>
    public static string MailPrefix = "Maile/";

    /// <summary>
    /// Evaluates to 'Maile/From/'.
    /// </summary>
    public static string MailSenderPrefix = MailPrefix + "From/";

    public static string MailTopicPrefix = MailPrefix + "Topic/";
    public static string MailAnswerPrefix = MailPrefix + "Answer/";
    public static string MailContentPrefix = MailPrefix + "Content/";
    /// <summary>
    /// Evaluates to the same 'Maile/Answer/' string as MailAnswerPrefix. The answer keys below are
    /// built from MailAnswerPrefix, so both names give identical keys.
    /// </summary>
    public static string MailAnwerPrefix = MailPrefix + "Answer/";

    /// <summary>
    /// Evaluates to 'Maile/Adoption/'. The random adoption text builders, GetAdoptionPerkSentence
    /// and AdoptionWithoutTraits all append to it.
    /// </summary>
    private static string _adoptionPrefix = MailPrefix + "Adoption/";

    /// <summary>
    /// The three medicine prefixes feed GetSamplerTranslationKey, GetDiseaseTranslationKey and
    /// GetMedicineTranslationKey. With the upper-case root they produce keys of the form
    /// 'MEDICINE/Disease/' followed by an enum member name.
    /// </summary>
    public static string ProbeVetPrefix = _medicinePrefix + "Probe/";
    public static string DiseaseVetPrefix = _medicinePrefix + "Disease/";
    public static string MedicineVetPrefix = _medicinePrefix + "Medicine/";

    /// <summary>
    /// Root of the per-species animal name prefixes below. GetAnimalName appends the animal's
    /// stored Name to one of them.
    /// </summary>
    public static string _namesPrefix = "Names/";

    public static string PeoplePrefix = "People/";

    /// <summary>
    /// A single key under 'People/', not a prefix. The per-gender name and surname keys are built
    /// separately by GetHumanNameKey and GetHumanSurnameKey.
    /// </summary>
    public static string HumanNameScheme = PeoplePrefix + "Human name scheme";

    /// <summary>
    /// These are counts, not keys. The name and surname key builders below take a numeric ID and
    /// append it as it is, without checking it against these counts.
    /// </summary>
    public static int AmountOfMenNames = 20;

    public static int AmountOfWomenNames = 20;

    public static int AmountOfMenSurnames = 20;

    public static int AmountOfWomenSurnames = 20;


    /// <summary>
    /// GetAnimalName looks a pet name up by its stored string, not by a number, so these counts are
    /// not applied there.
    /// </summary>
    public static int AmountOfDogNames = 30;

    public static int AmountOfCatNames = 32;

    public static int AmountOfHorseNames = 30;

    /// <summary>
    /// Each per-species name prefix has the form 'Names/&lt;species&gt;/'. GetAnimalName only
    /// chooses between the dog and cat prefixes.
    /// </summary>
    public static string OldHumanNamePrefix = _namesPrefix + "Human/";
    public static string DogNamePrefix = _namesPrefix + "Dog/";
    public static string CatNamePrefix = _namesPrefix + "Cat/";
    public static string HorseNamePrefix = _namesPrefix + "Horse/";

    private static string _computerPrefix = "Computer/";
    /// <summary>
    /// Nests under _computerPrefix, so CategoryFood resolves to 'Computer/Shop/Category/Food'.
    /// </summary>
    private static string _computerCategory = _computerPrefix + "Shop/Category/";

    /// <summary>
    /// NewMessages resolves to 'Computer/Emails/New message', and NewMessagesCount to
    /// 'Computer/Emails/New messages'.
    /// </summary>
    private static string _computerMailPrefix = _computerPrefix + "Emails/";

    /// <summary>
    /// AlreadyMatched resolves to 'Computer/More info/Animal already matched'.
    /// </summary>
    private static string _computerMoreInfoPrefix = _computerPrefix + "More info/";

    private static string _otherPrefix = "Other/";

    private static string _summaryPrefix = "Summary/";

    /// <summary>
    /// Picks a new random entry on every read, so two reads in the same flow can return different
    /// emails. Store the result when the same email must be used twice. Random.Range with int
    /// arguments excludes the upper bound, so the index is 0 or 1 for the two-entry array.
    /// </summary>
    public static EmailTranslationKeys ThanksForAnimalEmail => ThanksForAnimalEmails[Random.Range(0, ThanksForAnimalEmails.Length)];

    /// <summary>
    /// Random.value lies between 0 and 1 inclusive. Values above 0.5 return the variation 2 topic
    /// and all others return variation 1, so the split is roughly even, and exactly 0.5 goes to
    /// variation 1.
    /// </summary>
    public static string GetWantAdoptMailTopic()
    {
        bool variation = Random.value > 0.5f;

        return variation ? TopicWantAdopt2 : TopicWantAdopt;
    }

    /// <summary>
    /// Builds a name key from a species prefix and the animal's stored Name, translates it, and
    /// returns the raw stored name when no term exists. This lets one stored value serve both as a
    /// term name and as a literal name.
    /// </summary>
    public static string GetAnimalName(this AnimalInfo animal)
    {
        // Default prefix. Only Dog and Cat have cases below, so every other AnimalType, including
        // Horse, keeps the dog prefix.
        string prefix = DogNamePrefix;

        switch (animal.Type)
        {
            case AnimalType.Dog:
                prefix = DogNamePrefix;
                break;
            case AnimalType.Cat:
                prefix = CatNamePrefix;
                break;
        }

        // For a cat named Tom the key is 'Names/Cat/Tom'.
        string text = (prefix + animal.Name).Translate();

        // Translate returns the key itself when no term exists, so a result equal to the key means
        // a miss. In that case 'Tom' is returned instead of 'Names/Cat/Tom'.
        if (text == prefix + animal.Name) return animal.Name;
        else return text;
    }

    /// <summary>
    /// Uses the enum member's name, so renaming an ItemID member changes its key and detaches it
    /// from its existing term. GetDescriptionKeyItemFromID depends on the same name with the 'Items
    /// Description/' prefix.
    /// </summary>
    public static string GetItemNameKeyFromID(this ItemID id)
    {
        return _itemIDPrefix + id.ToString();
    }

    public static string GetDescriptionKeyItemFromID(this ItemID id)
    {
        return _itemDescriptionPrefix + id.ToString();
    }

    /// <summary>
    /// Same enum-name scheme as the item keys: the SamplerType member name is appended to
    /// 'MEDICINE/Probe/'. Renaming a member moves its key.
    /// </summary>
    public static string GetSamplerTranslationKey(this SamplerType type)
    {
        return ProbeVetPrefix + type.ToString();
    }

    /// <summary>
    /// The Diseases member name is appended to 'MEDICINE/Disease/'. A renamed member no longer
    /// matches its term.
    /// </summary>
    public static string GetDiseaseTranslationKey(this Diseases disease)
    {
        return DiseaseVetPrefix + disease.ToString();
    }

    /// <summary>
    /// The Medicine member name is appended to 'MEDICINE/Medicine/'. Both path segments read
    /// Medicine, one in upper case and one in mixed case.
    /// </summary>
    public static string GetMedicineTranslationKey(this Medicine medicine)
    {
        return MedicineVetPrefix + medicine.ToString();
    }

    /// <summary>
    /// Example: 'Calm'.GetAnimalStatusKey() gives 'Animal Status/Calm', which equals
    /// PositivePerks[2].
    /// </summary>
    public static string GetAnimalStatusKey(this string text)
    {
        return AnimalStatusPrefix + text;
    }

    /// <summary>
    /// Prepends only 'Computer/', so the caller supplies the rest of the path. Passing
    /// 'Gallery/None' yields exactly the key stored in PhotoEffectNone.
    /// </summary>
    public static string GetPhotoEffectTranslationKey(this string text)
    {
        return _computerPrefix + text;
    }

    /// <summary>
    /// A null human returns an empty string instead of throwing. The key-only overloads
    /// GetHumanNameKey(Human) and GetHumanSurnameKey(Human) have no such check and read the human's
    /// members directly.
    /// </summary>
    public static string GetHumanFullNameTranslation(this Human human)
    {
        if (human == null) return "";

        return GetHumanFullNameTranslation(human.NameID, human.SurnameID, human.IsMen);
    }

    /// <summary>
    /// Translates the first name and the surname separately and joins them with one space. The same
    /// gender flag selects the M or W key set for both parts. With nameID 4, surnameID 7 and men
    /// false, it looks up 'People/NameW/4' and 'People/SurnameW/7'. A missing term leaves that raw
    /// key in the joined result, because Translate falls back to the key.
    /// </summary>
    public static string GetHumanFullNameTranslation(int nameID, int surnameID, bool men)
    {
        return GetHumanNameKey(nameID, men).Translate() + " " + GetHumanSurnameKey(surnameID, men).Translate();
    }

    /// <summary>
    /// Reads NameID and IsMen from the human, so human must not be null here.
    /// </summary>
    public static string GetHumanNameKey(this Human human)
    {
        return GetHumanNameKey(human.NameID, human.IsMen);
    }

    /// <summary>
    /// Translates through the key fallback, so an ID without a term yields the key text itself, for
    /// example 'People/NameM/25'.
    /// </summary>
    public static string GetHumanName(int ID, bool men)
    {
        return GetHumanNameKey(ID, men).Translate();
    }

    /// <summary>
    /// Same fallback as GetHumanName, applied to the surname keys.
    /// </summary>
    public static string GetHumanSurname(int ID, bool men)
    {
        return GetHumanSurnameKey(ID, men).Translate();
    }

    /// <summary>
    /// The ID is appended as its decimal text with no range check. Men use 'People/NameM/' and
    /// women 'People/NameW/', so ID 3 gives 'People/NameM/3' or 'People/NameW/3'.
    /// </summary>
    public static string GetHumanNameKey(int ID, bool men)
    {
        return men ? PeoplePrefix + "NameM/" + ID : PeoplePrefix + "NameW/" + ID;
    }


    /// <summary>
    /// Like GetHumanNameKey(Human), this reads the human without a null check.
    /// </summary>
    public static string GetHumanSurnameKey(this Human human)
    {
        return GetHumanSurnameKey(human.SurnameID, human.IsMen);
    }

    /// <summary>
    /// Mirrors GetHumanNameKey with the 'SurnameM/' and 'SurnameW/' segments, so surname ID 3 for a
    /// woman gives 'People/SurnameW/3'.
    /// </summary>
    public static string GetHumanSurnameKey(int ID, bool men)
    {
        return men ? PeoplePrefix + "SurnameM/" + ID : PeoplePrefix + "SurnameW/" + ID;
    }

    /// <summary>
    /// Calls LocalizationManager.GetTermTranslation directly with the 'Tooltips/Animal' key. Unlike
    /// Translate, it has no key fallback, so the result for a missing term is whatever that call
    /// returns.
    /// </summary>
    public static string GetAnimalTranslation()
    {
        return LocalizationManager.GetTermTranslation(Animal);
    }

    /// <summary>
    /// Translates the type's key straight through LocalizationManager. Horse is handled here, while
    /// GetAnimalTypeKey has no Horse case. None and any undefined value return the English literal
    /// 'Not identified', which is not translated.
    /// </summary>
    public static string GetAnimalTypeTranslation(this AnimalType type)
    {
        switch (type)
        {
            case AnimalType.Dog:
                return LocalizationManager.GetTermTranslation(Dog);
            case AnimalType.Cat:
                return LocalizationManager.GetTermTranslation(Cat);
            case AnimalType.Puppy:
                return LocalizationManager.GetTermTranslation(Puppy);
            case AnimalType.Kitten:
                return LocalizationManager.GetTermTranslation(Kitten);
            case AnimalType.Horse:
                return LocalizationManager.GetTermTranslation(Horse);
            case AnimalType.None:
                return "Not identified";
            default:
                return "Not identified";
        }
    }

    /// <summary>
    /// Returns the key rather than display text; call Translate on it to get the text. Only Dog,
    /// Cat, Puppy and Kitten map to keys. Horse, None and undefined values all take the 'Not
    /// identified' literal.
    /// </summary>
    public static string GetAnimalTypeKey(this AnimalType type)
    {
        switch (type)
        {
            case AnimalType.Dog:
                return Dog;
            case AnimalType.Cat:
                return Cat;
            case AnimalType.Puppy:
                return Puppy;
            case AnimalType.Kitten:
                return Kitten;
            case AnimalType.None:
                return "Not identified";
            default:
                return "Not identified";
        }
    }

    /// <summary>
    /// Random.Range excludes its upper int bound, so every index from 0 to Length - 1 can be
    /// chosen, here one of the five take-in backstories.
    /// </summary>
    public static string RandomToTakeHistoryKey()
    {
        return ToTakeHistory[Random.Range(0, ToTakeHistory.Length)];
    }

    /// <summary>
    /// Picks one of the four ForAdoptionHistory keys. The index range grows automatically if
    /// entries are added to the array, because it uses Length.
    /// </summary>
    public static string RandomAdoptionHistoryKey()
    {
        return ForAdoptionHistory[Random.Range(0, ForAdoptionHistory.Length)];
    }

    /// <summary>
    /// Picks one of the four PositivePerks keys. The empty NegativePerks array has no matching
    /// picker in this class.
    /// </summary>
    public static string RandomPositivePerk()
    {
        return PositivePerks[Random.Range(0, PositivePerks.Length)];
    }


    /// <summary>
    /// Looks the key up through I2's LocalizationManager. When no translation exists, the key
    /// itself becomes the result, so a missing term shows up as its key string. GetAnimalName
    /// relies on exactly that to detect a miss.
    /// </summary>
    public static string Translate(this string translationKey, Dictionary<string, object> parameters = null)
    {
        // The bool from TryGetTranslation is compared with false, so `found` is true when the
        // lookup fails. The next line then replaces the output with the key.
        bool found = LocalizationManager.TryGetTranslation(translationKey, out string translate) == false;

        if (found) translate = translationKey;

        // Substitution runs only for a non-null, non-empty dictionary. Because it runs after the
        // fallback, it is applied to the raw key text as well when no term was found.
        if (parameters != null && parameters.Count > 0)
            LocalizationManager.ApplyLocalizationParams(ref translate, parameters);

        return translate;
    }

    /// <summary>
    /// Copies each parameter's Key and Value into a new dictionary and delegates to the overload
    /// above. Dictionary.Add throws ArgumentException when two parameters share a key. An empty
    /// argument list leaves the dictionary empty, and that skips substitution.
    /// </summary>
    public static string Translate(string translationKey, params TranslationParameter[] parameters)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();

        foreach (TranslationParameter parameter in parameters) dictionary.Add(parameter.Key, parameter.Value);

        return Translate(translationKey, dictionary);
    }

    //AnimalMail
    public static EmailTranslationKeys EnergyBill = new EmailTranslationKeys("Energy bill");

    /// <summary>
    /// Each EmailTranslationKeys object is created once during static initialization and then
    /// shared by every reader of its field. The single-argument form receives a path such as
    /// 'Vet/Healthy animal'.
    /// </summary>
    public static EmailTranslationKeys FundationEmail = new EmailTranslationKeys("Animal shelter fundation");

    /// <summary>
    /// Must stay above the three bank emails that pass it to their constructors. Moving it below
    /// them would hand them null during initialization.
    /// </summary>
    public static string SenderBank = "Bank";

    /// <summary>
    /// Bank emails use the four-argument constructor, with SenderBank first and the same text given
    /// twice, followed by true.
    /// </summary>
    public static EmailTranslationKeys BillsPaidEmail = new EmailTranslationKeys(SenderBank, "Bills paid", "Bills paid", true);

    public static EmailTranslationKeys MoneyStatusEmail = new EmailTranslationKeys(SenderBank, "Money status", "Money status", true);

    public static EmailTranslationKeys NoBillsEmail = new EmailTranslationKeys(SenderBank, "No bills", "No bills", true);

    /// <summary>
    /// The slash inside the argument, as in 'Animal adoption/Didn't receive animal', is passed to
    /// the constructor unchanged.
    /// </summary>
    public static EmailTranslationKeys DidntReceiveEmail = new EmailTranslationKeys("Animal adoption/Didn't receive animal");

    /// <summary>
    /// Shared middle part of the want-adopt topic, content and answer keys below. It is declared
    /// above them so it is already set when they are initialized.
    /// </summary>
    private static string _wantAdopt = "Want adopt";

    /// <summary>
    /// Resolves to 'Maile/Topic/Want adopt variation 1'. GetWantAdoptMailTopic chooses between this
    /// key and TopicWantAdopt2.
    /// </summary>
    public static string TopicWantAdopt = MailTopicPrefix + _wantAdopt + " variation 1";

    public static string TopicWantAdopt2 = MailTopicPrefix + _wantAdopt + " variation 2";

    /// <summary>
    /// Resolves to 'Maile/Content/Want adopt', with no variation suffix.
    /// </summary>
    public static string ContentWantAdopt = MailContentPrefix + _wantAdopt;

    /// <summary>
    /// The positive and negative answer keys differ only in their last word: 'Maile/Answer/Want
    /// adopt positive' and 'Maile/Answer/Want adopt negative'.
    /// </summary>
    public static string AnswerWantAdoptP = MailAnswerPrefix + _wantAdopt + " positive";

    public static string AnswerWantAdoptN = MailAnswerPrefix + _wantAdopt + " negative";

    /// <summary>
    /// Resolves to 'Maile/Answer/Pay bills'.
    /// </summary>
    public static string AnswerPayBills = MailAnswerPrefix + "Pay bills";

    public static string AnswerEmpty = "";

    public static EmailTranslationKeys WrongAnimalEmail = new EmailTranslationKeys("Animal adopted/Wrong Animal");

    /// <summary>
    /// The order here fixes which index ThanksForAnimalEmail can hit. Adding entries widens its
    /// random pick automatically, because the pick uses Length.
    /// </summary>
    public static EmailTranslationKeys[] ThanksForAnimalEmails = new EmailTranslationKeys[2]
    {
        new EmailTranslationKeys("Money bonus/Thanks for animal"),
        new EmailTranslationKeys("Money bonus/Pet Update")
    };

    /// <summary>
    /// The three inspection outcome emails below pair with the ShelterWellMaintained,
    /// ShelterDecenltyMaintained and ShelterBadMaintained notification keys further down.
    /// </summary>
    public static EmailTranslationKeys InspectionEmail = new EmailTranslationKeys("Inspection");

    public static EmailTranslationKeys SuccedInspectionEmail = new EmailTranslationKeys("Succeed inspection");

    public static EmailTranslationKeys ShelterDecentlyMaintainedEmail = new EmailTranslationKeys("Neutral inspection");

    public static EmailTranslationKeys NotSuccededInspectionEmail = new EmailTranslationKeys("Bad inspection");

    /// <summary>
    /// The vet emails pass nested paths such as 'Vet/Animal's probe/Sick' to the constructor.
    /// </summary>
    public static EmailTranslationKeys AnimalSick = new EmailTranslationKeys("Vet/Animal's probe/Sick");

    public static EmailTranslationKeys AnimalAnotherProbe = new EmailTranslationKeys("Vet/Animal's probe/Another probe");

    public static EmailTranslationKeys AnimalHealthy = new EmailTranslationKeys("Vet/Healthy animal");

    /// <summary>
    /// Each mission key is the mission prefix plus literal text, spaces included. MissionTask2 is
    /// 'Missions/Task 2', but MisionTask1a is 'Missions/Task1a' with no space, so each spelling has
    /// to match its term exactly.
    /// </summary>
    public static string AllTasksCompleted = _missionPrefix + "All tasks completed";

    public static string MissionTask2 = _missionPrefix + "Task 2";

    public static string MissionTask2a = _missionPrefix + "Task 2a";

    public static string MisionTask1aa = _missionPrefix + "Task 1aa";

    /// <summary>
    /// Dog and cat variants of a task differ only by the species word at the front, for example
    /// 'Missions/Dog Task1ab' and 'Missions/Cat Task1ab'.
    /// </summary>
    public static string MisionDogTask1ab = _missionPrefix + "Dog Task1ab";

    public static string MisionTask1a = _missionPrefix + "Task1a";

    public static string MisionTask1b = _missionPrefix + "Task1b";

    public static string MisionTask1c = _missionPrefix + "Task1c";

    public static string MisionDogTask1d = _missionPrefix + "Dog Task1d";

    public static string MisionCatTask1d = _missionPrefix + "Cat Task1d";

    public static string MisionCatTask1ab = _missionPrefix + "Cat Task1ab";

    public static string MissionCatTask3 = _missionPrefix + "Cat Task 3";

    public static string MissionCatTask4 = _missionPrefix + "Cat Task 4";

    public static string MissionCatTask5 = _missionPrefix + "Cat Task 5";

    public static string MissionCatTask6 = _missionPrefix + "Cat Task 6";

    public static string MissionCatTask7 = _missionPrefix + "Cat Task 7";

    public static string MissionCatTask8 = _missionPrefix + "Cat Task 8";

    /// <summary>
    /// Modal keys add ' Modal' after the task number, so this key is 'Missions/Task 9 Modal', which
    /// is separate from the plain task key.
    /// </summary>
    public static string MissionTask9Modal = _missionPrefix + "Task 9 Modal";

    public static string MissionCatTask9 = _missionPrefix + "Cat Task 9";

    public static string MissionTask10Modal = _missionPrefix + "Task 10 Modal";

    public static string MissionTask10 = _missionPrefix + "Task 10";

    public static string MissionTask11 = _missionPrefix + "Task 11";

    public static string MissionTask12 = _missionPrefix + "Task 12";

    public static string MissionTask12bModal = _missionPrefix + "Task 12b Modal";

    public static string MissionTask12b = _missionPrefix + "Task 12b";

    public static string MissionTask13 = _missionPrefix + "Task 13";

    public static string MissionTask14 = _missionPrefix + "Task 14";

    public static string MissionTask15 = _missionPrefix + "Task 15";

    public static string MissionTask16 = _missionPrefix + "Task 16";

    public static string MissionTask17Modal = _missionPrefix + "Task 17 Modal";

    public static string MissionTask17 = _missionPrefix + "Task 17";

    public static string MissionCatTask18 = _missionPrefix + "Cat Task 18";

    public static string MissionCatTask19 = _missionPrefix + "Cat Task 19";

    public static string MissionCatTask20 = _missionPrefix + "Cat Task 20";

    public static string MissionCatTask21Modal = _missionPrefix + "Cat Task 21 Modal";

    public static string MissionTask21 = _missionPrefix + "Task 21";

    public static string MissionTask22 = _missionPrefix + "Task 22";

    public static string MissionTask23 = _missionPrefix + "Task 23";

    public static string MissionTask24 = _missionPrefix + "Task 24";

    public static string MissionTask25 = _missionPrefix + "Task 25";

    public static string MissionCatTask26 = _missionPrefix + "Cat Task 26";

    public static string MissionTask27 = _missionPrefix + "Task 27";

    public static string MissionTask31 = _missionPrefix + "Task 31";

    public static string MissionTask32 = _missionPrefix + "Task 32";

    public static string MissionCatTask33 = _missionPrefix + "Cat Task 33";

    public static string MissionCatTask34 = _missionPrefix + "Cat Task 34";

    public static string MissionTask35 = _missionPrefix + "Task 35";

    public static string MissionCatTask36 = _missionPrefix + "Cat Task 36";

    public static string MissionDogTask3 = _missionPrefix + "Dog Task 3";

    public static string MissionDogTask4 = _missionPrefix + "Dog Task 4";

    public static string MissionDogTask5 = _missionPrefix + "Dog Task 5";

    public static string MissionDogTask5b = _missionPrefix + "Dog Task 5b";

    public static string MissionDogTask6 = _missionPrefix + "Dog Task 6";

    public static string MissionDogTask7 = _missionPrefix + "Dog Task 7";

    public static string MissionDogTask8 = _missionPrefix + "Dog Task 8";

    public static string MissionDogTask9 = _missionPrefix + "Dog Task 9";

    public static string MissionDogTask18 = _missionPrefix + "Dog Task 18";

    public static string MissionDogTask19 = _missionPrefix + "Dog Task 19";

    public static string MissionDogTask20 = _missionPrefix + "Dog Task 20";

    public static string MissionDogTask21Modal = _missionPrefix + "Dog Task 21 Modal";

    public static string MissionDogTask26 = _missionPrefix + "Dog Task 26";

    public static string MissionDogTask33 = _missionPrefix + "Dog Task 33";

    public static string MissionDogTask34 = _missionPrefix + "Dog Task 34";

    public static string MissionDogTask36 = _missionPrefix + "Dog Task 36";

    /// <summary>
    /// From here on the mission keys contain no spaces, for example 'Missions/CatMission3Task1'.
    /// </summary>
    public static string Mission2Adopt = _missionPrefix + "Mission2Adopt";

    public static string CatMission3Task1 = _missionPrefix + "CatMission3Task1";

    public static string CatMission3Task2 = _missionPrefix + "CatMission3Task2";

    public static string CatMission3Task3 = _missionPrefix + "CatMission3Task3";

    public static string CatMission3Task4 = _missionPrefix + "CatMission3Task4";

    public static string CatMission3Task5 = _missionPrefix + "CatMission3Task5";

    public static string CatMission3Task6 = _missionPrefix + "CatMission3Task6";

    public static string CatMission3Task7 = _missionPrefix + "CatMission3Task7";

    public static string CatMission3Task8 = _missionPrefix + "CatMission3Task8";

    public static string CatMission3Task9 = _missionPrefix + "CatMission3Task9";

    public static string Mission5Task1 = _missionPrefix + "Mission5Task1";

    public static string Mission5Task2 = _missionPrefix + "Mission5Task2";

    public static string DogMission7 = _missionPrefix + "DogMission7";

    public static string CatMission7 = _missionPrefix + "CatMission7";

    public static string DogMission8 = _missionPrefix + "DogMission8";

    public static string CatMission8 = _missionPrefix + "CatMission8";

    public static string Mission9Task1 = _missionPrefix + "Mission9Task1";

    public static string Mission9Task2 = _missionPrefix + "Mission9Task2";

    public static string Mission9Task3 = _missionPrefix + "Mission9Task3";

    public static string Mission9Task4 = _missionPrefix + "Mission9Task4";

    public static string Mission9Task5 = _missionPrefix + "Mission9Task5";

    public static string Mission9Task6 = _missionPrefix + "Mission9Task6";

    public static string Mission9Task7 = _missionPrefix + "Mission9Task7";

    public static string Mission9Modal = _missionPrefix + "Mission9Modal";

    public static string Mission10Task1 = _missionPrefix + "Mission10Task1";

    public static string Mission10Task2 = _missionPrefix + "Mission10Task2";

    public static string Mission10Task3 = _missionPrefix + "Mission10Task3";

    public static string Mission10Task4 = _missionPrefix + "Mission10Task4";

    public static string Mission10Task5 = _missionPrefix + "Mission10Task5";

    public static string Mission10Modal = _missionPrefix + "Mission10Modal";

    /// <summary>
    /// The three build-all keys end in the digits 1 to 3 as part of their term names.
    /// </summary>
    public static string Mission12BuildAll1 = _missionPrefix + "Mission12BuildAll1";

    public static string Mission12BuildAll2 = _missionPrefix + "Mission12BuildAll2";

    public static string Mission12BuildAll3 = _missionPrefix + "Mission12BuildAll3";

    /// <summary>
    /// The text after the prefix is the term name. SampleSend and SampleSendNotification both
    /// evaluate to 'Notifications/Sample send' and resolve to the same term.
    /// </summary>
    public static string SampleSend = _notificationPrefix + "Sample send";

    public static string CrocodileAppeared = _notificationPrefix + "Crocodile appeared";

    public static string AvailableHealthResult = _notificationPrefix + "Available health resuls";

    public static string Beep = _notificationPrefix + "Beep";

    public static string VehicleArrived = _notificationPrefix + "Vehicle arrived";

    /// <summary>
    /// The upper-case words NAME, TYPE and ANIMALNAME in this key text match the names of
    /// placeholder constants near the end of the class, such as NameKey and AnimalNameKey.
    /// </summary>
    public static string WrongAnimalWaitingFor = _notificationPrefix + "Wrong animal NAME, waiting for TYPE ANIMALNAME";

    public static string StepAwayFromVehicle = _notificationPrefix + "Stay away from vehicle";

    public static string SampleSendNotification = _notificationPrefix + "Sample send";

    public static string HaveToBuyMoreCages = _notificationPrefix + "Have to buy more cages";

    public static string NotAvailableInTutorial = _notificationPrefix + "Not available in tutorial";

    public static string ShoppingCartIsEmpty = _notificationPrefix + "Shopping cart is empty";

    public static string OwnerCommingSoon = _notificationPrefix + "The new owner comming soon";

    /// <summary>
    /// Contains TYPE, ANIMALNAME and REPUTATION. AnimalNameKey and ReputationKey at the end hold
    /// the same upper-case words.
    /// </summary>
    public static string TakenInAnimal = _notificationPrefix + "Taken in TYPE ANIMALNAME with REPUTATION bonus";

    public static string KeyIsTaken = _notificationPrefix + "Key is taken";

    /// <summary>
    /// Evaluates to 'Notifications/Notifications', the same string as the Notifications field
    /// below.
    /// </summary>
    public static string Cancelled = _notificationPrefix + "Notifications";

    public static string TooFarFromTap = _notificationPrefix + "Too far from tap";

    public static string CantDoThisNow = _notificationPrefix + "Cant do this right now";

    public static string AnimalIsBoredWithBall = _notificationPrefix + "TYPE is bored with the toy ball";

    public static string AnimalIsTooSick = _notificationPrefix + "Animal is too sick";

    public static string CatMustBeInCatRun = _notificationPrefix + "Cat must be in cat run";

    public static string NoSpaceToApplyMedicine = _notificationPrefix + "No space in front of animal to apply medicine";

    public static string NoSpaceToGiveSnack = _notificationPrefix + "No space in front of animal to give a snack";

    public static string NoSpaceToOpenCage = _notificationPrefix + "No space to open cage";

    public static string NoSpaceToOpenPackage = _notificationPrefix + "No space to open package";

    public static string NothingToShowTheVet = _notificationPrefix + "There is no animal in the photo";

    public static string DroneWillAriveYourOrderIn = _notificationPrefix + "Drone will arrive in 10 seconds";

    public static string ThePackageWilBeDroppedInYourYard = _notificationPrefix + "Package will be dropped in your yard";

    /// <summary>
    /// The bonus and penalty keys both contain REPUTATION, the same word held by ReputationKey.
    /// </summary>
    public static string ReputationBonus = _notificationPrefix + "Reputation bonus: REPUTATION";

    public static string ReputationPenalty = _notificationPrefix + "Reputation penalty: REPUTATION";

    public static string UnlockeditemsInShop = _notificationPrefix + "Unlocked new items in shop";

    public static string UnlockedModules = _notificationPrefix + "Unlocked new modules";

    public static string UnlockedAnimals = _notificationPrefix + "Unlocked random animals";

    public static string UnlockedThrowingOut = _notificationPrefix + "Unlocked throwing out";

    public static string UnlockedBuldMode = _notificationPrefix + "Unlocked build mode";

    public static string NoPlaceToDropObject = _notificationPrefix + "No place to drop object";

    public static string ShelterWellMaintained = _notificationPrefix + "Shelter is well maintained";

    public static string ShelterDecenltyMaintained = _notificationPrefix + "Shelter is decently maintained";

    public static string ShelterBadMaintained = _notificationPrefix + "Shelter is bad maintained";

    public static string PrepareForCleanlinessInspection = _notificationPrefix + "Prepare for cleanliness control";

    public static string PackageHasBeedDropped = _notificationPrefix + "Package has been dropped";

    /// <summary>
    /// The demolish refusal keys share the 'Cant demolish' start, and each reason follows it as
    /// literal text.
    /// </summary>
    public static string CantDemolish = _notificationPrefix + "Cant demolish";

    public static string CantDemolishComputer = _notificationPrefix + "Cant demolish computer";

    public static string CantDemolishBuildingWithComputer = _notificationPrefix + "Cant demolish building with computer";

    public static string CantDemolishCageTaken = _notificationPrefix + "Cant demolish cage taken";

    public static string CantDemolishDuringMission = _notificationPrefix + "Cant demolish during mission";

    public static string CantDemolishNotEnoughCages = _notificationPrefix + "Cant demolish enough cages";

    public static string CantMovePlaceableWithAnimals = _notificationPrefix + "Cant move placeable with animals";

    public static string CantMovePlaceableInTutorial = _notificationPrefix + "Cant move placeable in tutorial";

    public static string CompleteMissionFirst = _notificationPrefix + "Complete mission first";

    public static string SaveFileCorrupted = _notificationPrefix + "Save file corrupted";

    public static string ErrorDuringSaveGame = _notificationPrefix + "Save game error";

    public static string LimitOfAnimalsDuringPrologueReached = _notificationPrefix + "Limit during prologue";

    public static string NewReputationLevel = _notificationPrefix + "New reputation level";

    public static string AnimalDestroyedSomething = _notificationPrefix + "Animal destroyed something";

    public static string DogHaveToBeOutside = _notificationPrefix + "Dog have to be outside";

    public static string AnimalDontTrustToBePlace = _notificationPrefix + "Animal don't trust to be placed";

    public static string VisitationOver = _notificationPrefix + "Visitation over";

    public static string CannotAffordTitle = _notificationPrefix + "Cannot afford title";

    public static string CannotAffordContent = _notificationPrefix + "Cannot afford visitation content";

    public static string AreYouSureToThrowOut = _notificationPrefix + "Are you sure to throw out";

    public static string UseLeadLine = _notificationPrefix + "Use a lead line to take out horse";

    /// <summary>
    /// Same value as Cancelled above.
    /// </summary>
    public static string Notifications = _notificationPrefix + "Notifications";

    public static string Error = _notificationPrefix + "Error";

    public static string FileDeletingError = _notificationPrefix + "File deleting error";

    public static string OK2 = _notificationPrefix + "OK2";

    public static string CANCEL = _notificationPrefix + "CANCEL";

    public static string OK = _notificationPrefix + "OK";

    public static string NO = _notificationPrefix + "NO";

    public static string DeleteSavedFile = _notificationPrefix + "Delete save file";

    /// <summary>
    /// Contains FILE, the same word held by FileKey.
    /// </summary>
    public static string SureToDelete = _notificationPrefix + "Are you sure to delete FILE";

    public static string MissingFileName = _notificationPrefix + "Missing file name";

    public static string EnterFileName = _notificationPrefix + "Enter a file name";

    public static string OverwriteSavedFile = _notificationPrefix + "Overwrite save file";

    public static string SureToOverwrite = _notificationPrefix + "Are you sure to overwrite file";

    public static string AskToPlayTutorial = _notificationPrefix + "Tutorial on start ask";

    public static string AskToPlayTutorialTitle = _notificationPrefix + "Tutorial on start ask Title";

    public static string AskToDemolish = _notificationPrefix + "Ask to demolish";

    public static string AskToDemolishTitle = _notificationPrefix + "Ask to demolish title";

    public static string AskToSellFurniture = _notificationPrefix + "Ask to sell";

    public static string ItemsMovedToWarehouse = _notificationPrefix + "Items moved to warehouse";

    public static string AskLeaveGame = _notificationPrefix + "Exit game";

    public static string AskLeaveGameTutorial = _notificationPrefix + "Exit game tutorial";

    public static string AskLeaveGameTitle = _notificationPrefix + "Exit game title";

    public static string AskExpandTerrain = _notificationPrefix + "Extend terrain";

    public static string AskExpandTerrainTitle = _notificationPrefix + "Extend terrain title";

    public static string GameSaved = _notificationPrefix + "Game Saved";

    public static string CantThrowShovelAway = _notificationPrefix + "Empty the shovel before putting it away";

    public static string NewItemUnlocked = _notificationPrefix + "New item unlocked";

    public static string TabletUnlockedDescription = _notificationPrefix + "Tablet unlocked description";

    public static string MoveToHorseYard = _notificationPrefix + "Move to horse yard";

    /// <summary>
    /// Sits among the notification keys but is built from the tooltip prefix, so it evaluates to
    /// 'Tooltips/Teleport to park'.
    /// </summary>
    public static string MoveToPark = _tooltipPrefix + "Teleport to park";

    public static string GetBackFromHorseYard = _notificationPrefix + "Move back from horse yard";

    public static string CantSaveBeforeExitingYourShelter = _notificationPrefix + "Can't save the game before exiting your shelter";

    public static string Warning = _notificationPrefix + "Warning";

    /// <summary>
    /// Nests one extra level under the notification prefix: 'Notifications/Title/Double tablet',
    /// with the description key under 'Notifications/Description/'.
    /// </summary>
    public static string TabletRefundTitle = _notificationPrefix + "Title/Double tablet";

    public static string TabletRefundDescription = _notificationPrefix + "Description/Double tablet";

    //Computer
    public static string PlayerCannotAdoptAnotherAnimal = _computerPrefix + "Adoption/Player adoption notification";

    /// <summary>
    /// Menu keys for display modes, quality levels and autosave intervals all start with 'Menu/'.
    /// The minute counts are literal parts of the term names.
    /// </summary>
    public static string FullscreenExclusive = _menuPrefix + "Fullscreen (exclusive mode)";

    public static string FullscreenWindowed = _menuPrefix + "Fullscreen (borderless window)";

    public static string MaximizedWindow = _menuPrefix + "Maximized window";

    public static string Windowed = _menuPrefix + "Windowed";

    public static string None = _menuPrefix + "None";

    public static string Ultra = _menuPrefix + "Ultra";

    public static string High = _menuPrefix + "High";

    public static string Medium = _menuPrefix + "Medium";

    public static string Low = _menuPrefix + "Low";

    public static string VeryLow = _menuPrefix + "Very Low";

    public static string Custom = _menuPrefix + "Custom";

    public static string AutoSaveOff = _menuPrefix + "Auto Save Off";

    public static string AutoSave1Min = _menuPrefix + "Auto Save 1 Minute";

    public static string AutoSave5Min = _menuPrefix + "Auto Save 5 Minutes";

    public static string AutoSave10Min = _menuPrefix + "Auto Save 10 Minutes";

    public static string AutoSave30Min = _menuPrefix + "Auto Save 30 Minutes";

    /// <summary>
    /// Written directly under 'Computer/Shop/', not through _computerCategory, which adds
    /// '/Category/' to the path.
    /// </summary>
    public static string Cart = _computerPrefix + "Shop/Cart";

    public static string CantAfford = _computerPrefix + "Shop/Cant afford";

    public static string SureToBuyExpandTicket = _computerPrefix + "Shop/Sure to buy ticket";

    public static string NewMessagesCount = _computerMailPrefix + "New messages";

    public static string NewMessages = _computerMailPrefix + "New message";

    public static string CategoryMedicine = _computerCategory + "Medicine";

    public static string CategoryDecorations = _computerCategory + "Decorations";

    public static string CategoryFood = _computerCategory + "Food";

    public static string CategoryToys = _computerCategory + "Toys";

    /// <summary>
    /// Resolves to 'Computer/Shop/Category/Hygiene'.
    /// </summary>
    public static string CategoryHygine = _computerCategory + "Hygiene";
    public static string CategoryOther = _computerCategory + "Other";

    public static string CategoryExpandTickets = _computerCategory + "Expand tickets";

    public static string NotReadyForAdoption = _computerPrefix + "Adoption/Not ready for adoption";

    public static string AnimalAlreadyAdded = _computerPrefix + "Adoption/Animal is already added";

    public static string ThanksForAd = _computerPrefix + "Adoption/Thank you";

    public static string IncorrectPhoto = _computerPrefix + "Adoption/Incorrect photo";

    public static string Upload = _computerPrefix + "Adoption/Upload";

    public static string ChangePhoto = _computerPrefix + "Adoption/Change photo";

    public static string RegardingAnimalName = _computerPrefix + "Adoption/Regarding animal type name";

    public static string RegardingAnimal = _computerPrefix + "Adoption/Regarding animal type";

    public static string AskForDeletingHuman = _computerPrefix + "Adoption/Ask for removing human from list";

    public static string Visitation = _computerPrefix + "Adoption/Visitation";

    public static string VisitationTitle = _computerPrefix + "Adoption/Visitation title";

    public static string AskForVisitation = _computerPrefix + "Adoption/Ask for performing visitation";

    public static string AskForMatchTitle = _computerPrefix + "Adoption/Ask match human with animal title";

    /// <summary>
    /// These three keys contain a space after 'Adoption/', as in 'Computer/Adoption/ Extend take in
    /// time title', and the terms must include that space.
    /// </summary>
    public static string ExtendWindowTitle = _computerPrefix + "Adoption/ Extend take in time title";

    public static string ExtendWindowDescription = _computerPrefix + "Adoption/ Extend take in time description";

    public static string ExtendButton = _computerPrefix + "Adoption/ Extend take in time button";

    public static string AskForMatchContent = _computerPrefix + "Adoption/Ask match human with animal content";

    public static string PerformVisitationToDiscover = _computerPrefix + "Adoption/Perform visitation to discover";

    /// <summary>
    /// The gallery keys live under 'Computer/Gallery/'. GetPhotoEffectTranslationKey builds keys in
    /// the same 'Computer/' tree from caller-supplied text.
    /// </summary>
    public static string PhotoSaved = _computerPrefix + "Gallery/Photo editor photo saved notification";

    public static string PhotoEffectNone = _computerPrefix + "Gallery/None";

    public static string ProcessAnimalUnderawy = _computerPrefix + "Pets to take in/Process animal underway";

    /// <summary>
    /// The ranking and present emails use the single-argument constructor, like the other event
    /// emails.
    /// </summary>
    public static EmailTranslationKeys FirstPlace = new EmailTranslationKeys("First Place");

    public static EmailTranslationKeys NewPlaceInRanking = new EmailTranslationKeys("New place in ranking");

    public static EmailTranslationKeys DropInRanking = new EmailTranslationKeys("Drop in ranking");

    public static EmailTranslationKeys Present = new EmailTranslationKeys("Present");

    /// <summary>
    /// Three of the adoption info keys use the 'Computer/More info/' prefix. AnimalAdoptedByPlayer
    /// between them is under 'Computer/Adoption/' instead.
    /// </summary>
    public static string AlreadyMatched = _computerMoreInfoPrefix + "Animal already matched";

    public static string AnimalAdvertised = _computerMoreInfoPrefix + "Advertised";

    public static string AnimalNotAdvertised = _computerMoreInfoPrefix + "Not advertised";

    public static string AnimalAdoptedByPlayer = _computerPrefix + "Adoption/Adopted by player";

    public static string AdoptionStatus = _computerMoreInfoPrefix + "Adoption status";

    /// <summary>
    /// Evaluates to 'Other/Animal/For adoption/'. It must stay above ForAdoptionHistory, which
    /// reads it during initialization.
    /// </summary>
    public static string adoptionPrefix = _otherPrefix + "Animal/For adoption/";

    /// <summary>
    /// Four entries. RandomAdoptionHistoryKey can return any of them, for example 'Other/Animal/For
    /// adoption/Shelter'.
    /// </summary>
    public static string[] ForAdoptionHistory = new string[4]
    {
        adoptionPrefix + "Homeless",
        adoptionPrefix + "Abonded",
        adoptionPrefix + "Shelter",
        adoptionPrefix + "Sick"
    };

    /// <summary>
    /// Evaluates to 'Other/Animal/To take in/' and must stay above ToTakeHistory for the same
    /// initialization-order reason.
    /// </summary>
    public static string toTakePrefix = _otherPrefix + "Animal/To take in/";

    /// <summary>
    /// Five entries. RandomToTakeHistoryKey picks from all of them.
    /// </summary>
    public static string[] ToTakeHistory = new string[5]
    {
        toTakePrefix + "Starved",
        toTakePrefix + "Lost",
        toTakePrefix + "Found",
        toTakePrefix + "Given away",
        toTakePrefix + "Fights"
    };

    public static int MaxVisiblePerks = 10;

    /// <summary>
    /// Both perk markers are plain strings with no prefix, unlike the term keys around them.
    /// </summary>
    public static string NegativePerksKey = "N_PERK";

    public static string PositivePerksKey = "P_PERK";

    /// <summary>
    /// Built from AnimalStatusPrefix, so each entry equals GetAnimalStatusKey applied to its last
    /// word, for example 'Animal Status/Fluffy'.
    /// </summary>
    public static string[] PositivePerks = new string[4]
    {
        AnimalStatusPrefix + "Energetic",
        AnimalStatusPrefix + "Cuddly",
        AnimalStatusPrefix + "Calm",
        AnimalStatusPrefix + "Fluffy"
    };

    /// <summary>
    /// Holds no entries, so any code that indexes it must check Length first.
    /// </summary>
    public static string[] NegativePerks = new string[0];

    public static string PutAnimal = _tooltipPrefix + "Put animal";

    public static string PetAnimal = _tooltipPrefix + "Pat pat";

    /// <summary>
    /// The animal type keys read by GetAnimalTypeKey and GetAnimalTypeTranslation sit under
    /// 'Other/Animal/'. The Animal field below is a tooltip key instead.
    /// </summary>
    public static string Dog = _otherPrefix + "Animal/Dog";

    public static string Cat = _otherPrefix + "Animal/Cat";

    public static string Puppy = _otherPrefix + "Animal/Puppy";

    public static string Kitten = _otherPrefix + "Animal/Kitten";

    public static string Horse = _otherPrefix + "Animal/Horse";

    public static string DefaultShelterName = _otherPrefix + "Shelter default name";

    /// <summary>
    /// Read by GetAnimalTranslation. It resolves to 'Tooltips/Animal'.
    /// </summary>
    public static string Animal = _tooltipPrefix + "Animal";

    public static string Open = _tooltipPrefix + "Open";

    public static string Close = _tooltipPrefix + "Close";

    public static string PoopBagSpace = _tooltipPrefix + "Poop bag space";

    public static string PickUp = _tooltipPrefix + "Pick up";

    public static string Click = _tooltipPrefix + "Click";

    public static string Hold = _tooltipPrefix + "Hold";

    /// <summary>
    /// The drop hints come in hold and click forms, 'Tooltips/Hold to drop' and 'Tooltips/Click to
    /// drop'.
    /// </summary>
    public static string HoldToDrop = _tooltipPrefix + "Hold to drop";

    public static string ClickToDrop = _tooltipPrefix + "Click to drop";

    public static string Release = _tooltipPrefix + "Release";

    public static string Rotating = _tooltipPrefix + "Rotating";

    public static string ThrowOut = _tooltipPrefix + "Throw out";

    public static string Drop = _tooltipPrefix + "Drop";

    public static string Office = _tooltipPrefix + "Office";

    public static string CameraTootltip = _tooltipPrefix + "Camera additional tooltip";

    public static string TakeAPhoto = _tooltipPrefix + "Take a photo";

    public static string ZoomIn = _tooltipPrefix + "Zoom in";

    public static string ZoomOut = _tooltipPrefix + "Zoom out";

    public static string PlaceInCage = _tooltipPrefix + "Place in animal cage";

    public static string PlaceInCatCage = _tooltipPrefix + "Place in cat cage";

    public static string Empty = _tooltipPrefix + "Empty";

    public static string BottleIsEmpty = _tooltipPrefix + "Water bottle is empty";

    public static string PackOfFoodIsEmpty = _tooltipPrefix + "Pack of food is empty";

    public static string CannotMixVeterynaryFood = _tooltipPrefix + "You cannot mix veterynary food";

    public static string Filled = _tooltipPrefix + "Filled";

    public static string Fill = _tooltipPrefix + "Fill";

    public static string Occupied = _tooltipPrefix + "Occupied";

    public static string QToShowInfo = _tooltipPrefix + "Q to show info";

    public static string UseContainer = _tooltipPrefix + "Use container";

    public static string USure = _tooltipPrefix + "Are you sure";

    public static string TakePoop = _tooltipPrefix + "Take poop";

    public static string CleanUp = _tooltipPrefix + "Clean up";

    public static string NotEnoughSpace = _tooltipPrefix + "Not enough space";

    public static string NeedAPoopBag = _tooltipPrefix + "Need a poop bag";

    public static string PlaceAnimal = _tooltipPrefix + "Place Animal";

    public static string LayTheHayLitter = _tooltipPrefix + "Lay the hay litter";

    public static string LitterBoxIsDirty = _tooltipPrefix + "Litter box is dirty, need an empty poop bag";

    public static string GritInbankment = _tooltipPrefix + "Grit inbankment";

    public static string CanBeUsedByCatXTimes = _tooltipPrefix + "Can be used by cat x times";

    public static string Play = _tooltipPrefix + "Play";

    public static string PlayBallWithAnimal = _tooltipPrefix + "Play ball with animal";

    public static string PlayLaserWithAnimal = _tooltipPrefix + "Play laser with animal";

    public static string ThrowBall = _tooltipPrefix + "Throw ball";

    /// <summary>
    /// Menu keys for key binding and saving are interleaved with the tooltips but still use the
    /// 'Menu/' prefix.
    /// </summary>
    public static string WaitingForKey = _menuPrefix + "Waiting for key";

    public static string NewFileButton = _menuPrefix + "Save To New File Button";

    public static string BlockedSavingButton = _menuPrefix + "Blocked saving";

    public static string SaveAsButton = _menuPrefix + "Save As";

    public static string SaveToFileButton = _menuPrefix + "Save Last Loaded File BUTTON";

    public static string SaveNotCompatible = _menuPrefix + "Save not compatible";

    /// <summary>
    /// The washing hints cover several steps, such as shampoo, drench, scrub and dry, and each step
    /// is its own tooltip term.
    /// </summary>
    public static string PourShampooBeforeWashing = _tooltipPrefix + "Pour shampoo on, before washing";

    public static string Clean = _tooltipPrefix + "Clean";

    public static string Drench = _tooltipPrefix + "Drench";

    public static string Dry = _tooltipPrefix + "Dry";

    public static string Soap = _tooltipPrefix + "Soap";

    public static string Wash = _tooltipPrefix + "Wash";

    public static string ScrubBySponge = _tooltipPrefix + "Scrub by sponge";

    public static string DrenchWithGardenHose = _tooltipPrefix + "Drench with garden hose";

    public static string DryWithDryer = _tooltipPrefix + "Dry with dryer";

    public static string Shampooned = _tooltipPrefix + "Already shampooned";

    public static string TooDirty = _tooltipPrefix + "Animal too dirty";

    public static string CreamArea = _tooltipPrefix + "Cream area";

    /// <summary>
    /// The medical mini-game hints are ordinary tooltip keys, for example 'Tooltips/Find wound'.
    /// </summary>
    public static string FindTheDisease = _tooltipPrefix + "Find the disease";

    public static string FindBreak = _tooltipPrefix + "Find break";

    public static string FindWound = _tooltipPrefix + "Find wound";

    public static string FindStuckItem = _tooltipPrefix + "Find stuck item";

    public static string AnimalHasNoSkinDisease = _tooltipPrefix + "Animal has no skin disease";

    public static string BandageBreak = _tooltipPrefix + "Bandage break";

    public static string StickPlaster = _tooltipPrefix + "Stick plaster";

    public static string ShaveFirst = _tooltipPrefix + "Shave first";

    public static string Shave = _tooltipPrefix + "Shave";

    public static string NoWoundToShave = _tooltipPrefix + "There is no wound to shave";

    public static string TakeItOut = _tooltipPrefix + "Take it out";

    public static string PutItemIntoMedicalTray = _tooltipPrefix + "Put item into medical tray";

    public static string DragToTakeOut = _tooltipPrefix + "Drag right to take out";

    public static string LiftFromPillow = _tooltipPrefix + "Lift from pillow";

    public static string TakeOutOfDogHouse = _tooltipPrefix + "Take out of doghouse";

    public static string PutSth = _tooltipPrefix + "Put sth";

    public static string NeedSth = _tooltipPrefix + "Need sth";

    public static string RecommendedSth = _tooltipPrefix + "Recommended sth";

    public static string SthAlreadyApplied = _tooltipPrefix + "Sth already applied";

    public static string InnapropriatePlaceForAnimal = _tooltipPrefix + "Innapropriate place for animal";

    public static string CatsAreNotWashed = _tooltipPrefix + "Cats are not washed";

    public static string AnimalShouldNotBeHere = _tooltipPrefix + "Animal should not be here";

    public static string TakenByAnotherAnimal = _tooltipPrefix + "Taken by another animal";

    public static string AnimalDoesNotSeemsHurt = _tooltipPrefix + "Animal does not seems hurt";

    public static string WashAnimal = _tooltipPrefix + "Wash animal";

    public static string PutAnimalInPaddlingPool = _tooltipPrefix + "Put animal in paddling pool";

    public static string PutAnimalOnSurgeryTable = _tooltipPrefix + "Put animal on surgery table";

    /// <summary>
    /// Building, yard and cage names for each animal group are tooltip keys, not build-mode keys.
    /// </summary>
    public static string DogBuilding = _tooltipPrefix + "Dog building";

    public static string PuppyBuilding = _tooltipPrefix + "Puppy building";

    public static string KittyBuilding = _tooltipPrefix + "Kitty building";

    public static string KittyAndPuppyBuilding = _tooltipPrefix + "Kitty and puppy building";

    public static string DogYard = _tooltipPrefix + "Dog yard";

    public static string DogCage = _tooltipPrefix + "Dog cage";

    public static string CatBuilding = _tooltipPrefix + "Cat building";

    public static string CatYard = _tooltipPrefix + "Cat yard";

    public static string CatCage = _tooltipPrefix + "Cat cage";

    public static string KittensCage = _tooltipPrefix + "Kittens cage";

    public static string PuppiesCage = _tooltipPrefix + "Puppies cage";

    public static string KittensYard = _tooltipPrefix + "Kittens yard";

    public static string PuppiesYard = _tooltipPrefix + "Puppies yard";

    public static string BindAnimal = _tooltipPrefix + "Bind animal with leash";

    public static string UnbindAnimal = _tooltipPrefix + "Unbind animal from leash";

    public static string HaveToBeOnEnclosure = _tooltipPrefix + "Have to be on enclosure";

    public static string PuppiesAndKittensPurpose = _tooltipPrefix + "Puppies and kittens purpose";

    public static string NotForPuppiesAndKittens = _tooltipPrefix + "Not for puppies and kittens";

    public static string OnlyForHorses = _tooltipPrefix + "Only for horses";

    public static string CleanupWithTissue = _tooltipPrefix + "Clean with tissue tooltip";

    public static string CantMountWithoutReins = _tooltipPrefix + "Can't mount without reins";

    /// <summary>
    /// Each need has a 'Very' level and a plain level, giving twelve keys in six pairs, all under
    /// 'Notifications/Animal Warnings/'.
    /// </summary>
    public static string VerySick = _animalWarningsPrefix + "Very sick";

    public static string Sick = _animalWarningsPrefix + "Sick";

    public static string VeryHugry = _animalWarningsPrefix + "Very hungry";

    public static string Hungry = _animalWarningsPrefix + "Hungry";

    public static string VeryThirsty = _animalWarningsPrefix + "Very thirsty";

    public static string Thirsty = _animalWarningsPrefix + "Thirsty";

    public static string VeryDirty = _animalWarningsPrefix + "Very dirty";

    public static string Dirty = _animalWarningsPrefix + "Dirty";

    public static string VeryBored = _animalWarningsPrefix + "Very bored";

    public static string Bored = _animalWarningsPrefix + "Bored";

    public static string VeryNeglected = _animalWarningsPrefix + "Very neglected";

    public static string Neglected = _animalWarningsPrefix + "Neglected";

    /// <summary>
    /// Evaluates to 'Build Mode/Expand system/'. It is declared above the two keys that read it,
    /// which is required for its value to be set in time.
    /// </summary>
    private static string _expandSystemPrefix = _buildModePrefix + "Expand system/";

    public static string ExpandTicket = _expandSystemPrefix + "Expand ticket";

    /// <summary>
    /// A tooltip key placed between the two expand-system keys. It does not use that prefix.
    /// </summary>
    public static string AnimalNotDetected = _tooltipPrefix + "Animal not detected";

    public static string NoExpandTickets = _expandSystemPrefix + "No more expand tickets";

    /// <summary>
    /// The building group names use the 'Build Mode/' root directly, for example 'Build Mode/Vet
    /// buildings'.
    /// </summary>
    public static string Vet = _buildModePrefix + "Vet buildings";

    public static string Photography = _buildModePrefix + "Photography buildings";

    public static string Washing = _buildModePrefix + "Washing buildings";

    /// <summary>
    /// Built with the same 'Items Names/' prefix as GetItemNameKeyFromID, so these two are
    /// item-name keys.
    /// </summary>
    public static string Warehouse = _itemIDPrefix + "Warehouse_Interactable";

    public static string Trash = _itemIDPrefix + "Building_Carpot_TrashBin";

    /// <summary>
    /// Full key 'Build Mode/Furnished Buildings/Description'. The locked variant appends ' locked'.
    /// </summary>
    public static string FurnishedBuildingsDescription = _buildModePrefix + "Furnished Buildings/Description";

    public static string FurnishedBuildingsDescriptionLocked = _buildModePrefix + "Furnished Buildings/Description locked";

    public static string FinishTutorialGate = _tooltipPrefix + "Finish tutorial gate";
    public static string PutInWarehouse = _tooltipPrefix + "Put in warehouse";

    public static string ClickToSetup = _tooltipPrefix + "Click to setup";

    /// <summary>
    /// The cat and dog food-level keys have no spaces in their term names, while the horse key
    /// spells out 'Horse feed level'.
    /// </summary>
    public static string CatFoodLvl = _tooltipPrefix + "CatFoodLvl";

    public static string DogFoodLvl = _tooltipPrefix + "DogFoodLvl";

    public static string HorseFoodLvl = _tooltipPrefix + "Horse feed level";

    public static string VetFood = _tooltipPrefix + "VetFood";

    /// <summary>
    /// The harness and mount hints are tooltip keys, for example 'Tooltips/Equip saddle before
    /// harness'.
    /// </summary>
    public static string PutOnHarness = _tooltipPrefix + "Put on harness";

    public static string HasHarnessAlready = _tooltipPrefix + "Already equipped harness";

    public static string LeadHorse = _tooltipPrefix + "Lead the horse";

    public static string MountHorse = _tooltipPrefix + "Mount the horse";

    public static string HasNoSaddleHarness = _tooltipPrefix + "Equip saddle before harness";

    public static string AppearanceChangeBoxEmptyTooltip = _tooltipPrefix + "Horse not in stall";

    public static string AppearanceChangeUse = _tooltipPrefix + "Style tooltip";

    public static string GoInFrontOfAnimal = _tooltipPrefix + "Go in front of animal";

    public static string NeedBiggerBandage = _tooltipPrefix + "Need bigger bandage";

    public static string NeedSmallerBandage = _tooltipPrefix + "Need smaller bandage";

    public static string NeedBiggerSyringe = _tooltipPrefix + "Need bigger syringe";

    public static string NeedSmallerSyringe = _tooltipPrefix + "Need smaller bandage";

    public static string TroughFull = _tooltipPrefix + "Trough is full";

    public static string FillTrough = _tooltipPrefix + "Fill trough";

    /// <summary>
    /// The two teleport keys differ only in their destination word.
    /// </summary>
    public static string TeleportToMainShelter = _tooltipPrefix + "Teleport to main shelter";

    public static string TeleportToHorseShelter = _tooltipPrefix + "Teleport to horse shelter";

    public static string SaltBlockUsage = _tooltipPrefix + "Salt block usage";

    public static string HorsePoopShovelUsage = _tooltipPrefix + "Horse poop shovel usage";

    public static string HorsePoopBagUsage = _tooltipPrefix + "Horse poop bag usage";

    public static string HorseIsSickTooltip = _tooltipPrefix + "Horse is sick";

    public static string HorseHelpSign = _tooltipPrefix + "Horse help sign";

    /// <summary>
    /// Summary keys use the 'Summary/' root, for example 'Summary/Animal taken away reputation'.
    /// </summary>
    public static string AnimalTakenSummary = _summaryPrefix + "Animal taken away";

    public static string AnimalTakeSummaryReputation = _summaryPrefix + "Animal taken away reputation";

    /// <summary>
    /// Evaluates to 'Maile/Adoption/Begining without requirements1'. The trailing digit is a fixed
    /// part of the name, not a random pick.
    /// </summary>
    public static string AdoptionWithoutTraits = _adoptionPrefix + "Begining without requirements1";

    /// <summary>
    /// Written as a literal containing the 'Animal Status/' text rather than through
    /// AnimalStatusPrefix, so it keeps this value even if that field is reassigned.
    /// </summary>
    public static string GetKnowAnimalBetterToKnow = "Animal Status/Get know better to discover";

    /// <summary>
    /// A literal key outside every prefix defined in this class.
    /// </summary>
    public static string HorseStud = "DLC/Horse stud";

    /// <summary>
    /// Random.Range(1, 4) on ints returns 1, 2 or 3, giving 'Maile/Adoption/Greetings1' up to
    /// 'Greetings3'. Adding a fourth greeting term needs the upper bound raised to 5.
    /// </summary>
    public static string GetRandomAdoptionGreeting()
    {
        return _adoptionPrefix + "Greetings" + UnityEngine.Random.Range(1, 4);
    }

    /// <summary>
    /// Range(1, 3) returns 1 or 2, giving 'Maile/Adoption/Beginning1' or
    /// 'Maile/Adoption/Beginning2'.
    /// </summary>
    public static string GetRandomAdoptionBegining()
    {
        return _adoptionPrefix + "Beginning" + UnityEngine.Random.Range(1, 3);
    }

    /// <summary>
    /// Same 1-or-2 pick as above, for the 'Maile/Adoption/BeginningNoAnimal' keys.
    /// </summary>
    public static string GetRandomAdoptionBeginingNoAnimal()
    {
        return _adoptionPrefix + "BeginningNoAnimal" + UnityEngine.Random.Range(1, 3);
    }

    #region Visitation

    /// <summary>
    /// Range(2, 5) yields 2, 3 or 4, so these keys are numbered from 2, as in 'Beginning of
    /// requirements2'.
    /// </summary>
    public static string GetRandomAdoptionBeginningOfRequirements()
    {
        return _adoptionPrefix + "Beginning of requirements" + UnityEngine.Random.Range(2, 5);
    }

    /// <summary>
    /// Range(1, 6) yields 1 to 5, for 'Maile/Adoption/End1' through 'End5'.
    /// </summary>
    public static string GetRandomAdoptionEnd()
    {
        return _adoptionPrefix + "End" + UnityEngine.Random.Range(1, 6);
    }

    /// <summary>
    /// Returns a key for a perk, or a plain English message when perk compares equal to null. The
    /// message appends perk.Name only if perk equals null without being a null reference, which can
    /// happen only through an overloaded == on AnimalPerk. A true null reference gets an empty
    /// suffix.
    /// </summary>
    public static string GetAdoptionPerkSentence(AnimalPerk perk)
    {
        if (perk == null) return "Missing perk translation - " + (ReferenceEquals(perk, null) ? string.Empty : perk.Name);

        // The key is 'Maile/Adoption/Perk ' followed by the perk's Name, with one space between
        // them.
        return _adoptionPrefix + "Perk " + perk.Name;
    }

    /// <summary>
    /// String concatenation formats the enum through its ToString, so the key is 'Menu/Blocksave '
    /// followed by the reason's member name. Renaming a member moves its key.
    /// </summary>
    public static string GetBlockedSaveButtonReasonText(BlockSavingReason reason)
    {
        return _menuPrefix + "Blocksave " + reason;
    }

    #endregion Visitation

    /// <summary>
    /// Returns a key, not display text, so pass the result to Translate. A DayOfWeek outside the
    /// seven named values, which only a cast integer can produce, returns null.
    /// </summary>
    public static string GetDayOfWeekName(DayOfWeek dayOfWeek)
    {
        switch (dayOfWeek)
        {
            case DayOfWeek.Monday:
                return DayMonday;
            case DayOfWeek.Tuesday:
                return DayTuesday;
            case DayOfWeek.Wednesday:
                return DayWednesday;
            case DayOfWeek.Thursday:
                return DayThursday;
            case DayOfWeek.Friday:
                return DayFriday;
            case DayOfWeek.Saturday:
                return DaySaturday;
            case DayOfWeek.Sunday:
                return DaySunday;
            default:
                return null;
        }
    }

    /// <summary>
    /// Months are numbered from 1: 1 gives 'Computer/Clock/January' and 12 gives
    /// 'Computer/Clock/December'. Zero, 13 and any other number return null, so a zero-based month
    /// index must be shifted by one first.
    /// </summary>
    public static string GetMonthName(int monthNumber)
    {
        switch (monthNumber)
        {
            case 1:
                return MonthJanuary;
            case 2:
                return MonthFebruary;
            case 3:
                return MonthMarch;
            case 4:
                return MonthApril;
            case 5:
                return MonthMay;
            case 6:
                return MonthJune;
            case 7:
                return MonthJuly;
            case 8:
                return MonthAugust;
            case 9:
                return MonthSeptember;
            case 10:
                return MonthOctober;
            case 11:
                return MonthNovember;
            case 12:
                return MonthDecember;
            default:
                return null;
        }
    }

    /// <summary>
    /// The day and month keys are declared after the two methods that return them. The methods read
    /// them only when called, after static initialization has finished, so the order is safe here.
    /// </summary>
    public static string DayMonday = _computerPrefix + "Clock/Monday";

    public static string DayTuesday = _computerPrefix + "Clock/Tuesday";

    public static string DayWednesday = _computerPrefix + "Clock/Wednesday";

    public static string DayThursday = _computerPrefix + "Clock/Thursday";

    public static string DayFriday = _computerPrefix + "Clock/Friday";

    public static string DaySaturday = _computerPrefix + "Clock/Saturday";

    public static string DaySunday = _computerPrefix + "Clock/Sunday";

    public static string MonthJanuary = _computerPrefix + "Clock/January";

    public static string MonthFebruary = _computerPrefix + "Clock/February";

    public static string MonthMarch = _computerPrefix + "Clock/March";

    public static string MonthApril = _computerPrefix + "Clock/April";

    public static string MonthMay = _computerPrefix + "Clock/May";

    public static string MonthJune = _computerPrefix + "Clock/June";

    public static string MonthJuly = _computerPrefix + "Clock/July";

    public static string MonthAugust = _computerPrefix + "Clock/August";

    public static string MonthSeptember = _computerPrefix + "Clock/September";

    public static string MonthOctober = _computerPrefix + "Clock/October";

    public static string MonthNovember = _computerPrefix + "Clock/November";

    public static string MonthDecember = _computerPrefix + "Clock/December";

    /// <summary>
    /// These are placeholder names, not keys: upper-case words with no prefix. Several appear
    /// inside the notification key texts above, such as FILE in SureToDelete and REPUTATION in
    /// ReputationBonus.
    /// </summary>
    public static string FileKey = "FILE";

    public static string ItemKey = "ITEM";

    public static string AmountKey = "AMOUNT";

    public static string MaxAmountKey = "MAXAMOUNT";

    public static string ReputationKey = "REPUTATION";

    public static string BonusKey = "BONUS";

    public static string NameKey = "NAME";

    public static string SurnameKey = "SURNAME";

    public static string DomainKey = "DOMAIN";

    public static string AnimalNameKey = "ANIMALNAME";

    public static string AnimalTypeKey = "ANIMALTYPE";

    /// <summary>
    /// KeyIndex and KeyIndex1 are separate words, so a text can hold two distinct index
    /// placeholders.
    /// </summary>
    public static string KeyIndex = "KEYINDEX";

    public static string KeyIndex1 = "KEYINDEX1";

    public static string SaveFileKey = "FILENAME";

    public static string SampleKey = "SAMPLE";

    public static string MedicineKey = "MEDICINE";

    public static string DiseaseKey = "DISEASE";
    /// <summary>
    /// SaveFileNameKey and SaveFile both hold 'SAVEFILENAME', while SaveFileKey holds 'FILENAME'.
    /// </summary>
    public static string SaveFileNameKey = "SAVEFILENAME";

    public static string SaveError = "SAVEERROR";

    public static string VisitationCost = "VISITATIONCOST";

    public static string SaveFile = "SAVEFILENAME";

    /// <summary>
    /// The domain and scheme keys sit directly under 'Maile/', for example 'Maile/Domain1' and
    /// 'Maile/Mail scheme'.
    /// </summary>
    public static string MailDomain1 = MailPrefix + "Domain1";

    public static string MailDomain2 = MailPrefix + "Domain2";

    public static string EmailScheme = MailPrefix + "Mail scheme";
}
