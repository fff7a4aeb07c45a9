/*
 * Registers debug commands with the RemoteFunctionOperator singleton, pairing each path string
 * with a lambda that ignores its argument and calls one handler. Registration happens once, in
 * Start, and only if the operator instance exists. Handlers either act directly on injected
 * services (funds, animal generation, the human database and Steam stats) or fire signals on the
 * SignalBus for other systems to handle.
 */
using UnityEngine;
using VisualDebug;
using Zenject;

public class ConsoleCommands : MonoBehaviour
{
	private RemoteFunctionOperator _remoteFuctionOperator;

	[Inject] private readonly SignalBus _signalBus;
	[Inject] private readonly FundsManager _funds;
	[Inject] private readonly AnimalsToTake _animalsToTake;
	[Inject] private readonly HumansDatabase _humansDatabase;
	[Inject] private readonly MyAnimalsDataBase _myAnimals;
	[Inject] private readonly SteamCommunicator steamCommunicator;

	/// <summary>
	/// FreeMoney adds this amount, and MakeMeFamous adds this reputation to each shelter.
	/// </summary>
	private int _money = 150_000;
	private int _reputation = 500;

	private void Start()
	{
		_remoteFuctionOperator = RemoteFunctionOperator.Instance;

		// If no operator instance exists, nothing is registered and none of the handlers below can
		// be reached.
		if (_remoteFuctionOperator == null)
		{ return; }

		ImplementCommands();
	}

	/// <summary>
	/// Each string is the path the function is registered under, and every lambda discards its
	/// parameter b.
	/// </summary>
	private void ImplementCommands()
	{
		_remoteFuctionOperator.RegisterRemoteFunction(this, (b) => { FreeMoney(); }, "Functions/FreeMoney");
		_remoteFuctionOperator.RegisterRemoteFunction(this, (b) => { TestSummary(); }, "Functions/TestSummary");
		_remoteFuctionOperator.RegisterRemoteFunction(this, (b) => { MakeMeFamous(); }, "Functions/MakeMeFamous");
		_remoteFuctionOperator.RegisterRemoteFunction(this, (b) => { SkipTask(); }, "Functions/SkipTask");
		_remoteFuctionOperator.RegisterRemoteFunction(this, (b) => { SkipMission(); }, "Functions/SkipMission");
		_remoteFuctionOperator.RegisterRemoteFunction(this, (b) => { SendEmail(); }, "Functions/SendEmail");
		_remoteFuctionOperator.RegisterRemoteFunction(this, (b) => { HealAll(); }, "Functions/HealAll");
		_remoteFuctionOperator.RegisterRemoteFunction(this, (b) => { GetRandomAnimal(); }, "Functions/GetRandomAnimal");
		_remoteFuctionOperator.RegisterRemoteFunction(this, (b) => { GenerateDog(); }, "Functions/GenerateDog");
		_remoteFuctionOperator.RegisterRemoteFunction(this, (b) => { GenerateCat(); }, "Functions/GenerateCat");
		_remoteFuctionOperator.RegisterRemoteFunction(this, (b) => { GenerateKitten(); }, "Functions/GenerateKitten");
		_remoteFuctionOperator.RegisterRemoteFunction(this, (b) => { GeneratePuppy(); }, "Functions/GeneratePuppy");
		_remoteFuctionOperator.RegisterRemoteFunction(this, (b) => { GenerateHorse(); }, "Functions/GenerateHorse");
		_remoteFuctionOperator.RegisterRemoteFunction(this, (b) => { AdoptAnimal(); }, "Functions/AdoptAnimal");
		_remoteFuctionOperator.RegisterRemoteFunction(this, (b) => { AllAnimalsHappy(); }, "Functions/AllAnimalsHappy");
		_remoteFuctionOperator.RegisterRemoteFunction(this, (b) => { ResetSteamStats(); }, "Functions/ResetSteamStats");
	}

	private void FreeMoney()
	{
		_funds.ChangeFunds(_money);
	}

	private void TestSummary()
	{
		// Human is set to null, so this event carries no adopter.
		_signalBus.Fire(new AdoptionSummaryEvent() { Human = null });
	}

	private void MakeMeFamous()
	{
		// Fires two events, one for the Main shelter and one for the Horses shelter, and each asks
		// for an automatic notification.
		_signalBus.Fire(new ChangeReputationEvent()
		{
			ReputationChange = _reputation,
			ShelterName = ShelterName.Main,
			AutoNotification = true,
		});
		_signalBus.Fire(new ChangeReputationEvent()
		{
			ReputationChange = _reputation,
			ShelterName = ShelterName.Horses,
			AutoNotification = true,
		});
	}

	private void SkipTask()
	{
		_signalBus.Fire(new ForcePassTaskEvent());
	}

	private void SkipMission()
	{
		_signalBus.Fire(new SkipMissionEvent());
	}

	private void SendEmail()
	{
		var emailAnswer = new EmailAnswer();
		emailAnswer.Positive = TranslationKeys.AnswerWantAdoptP;
		emailAnswer.Negative = TranslationKeys.AnswerWantAdoptN;

		// The same name and type parameters go into both lists, so the topic and the content can
		// each substitute the animal name and animal type keys.
		var topicParameters = new System.Collections.Generic.List<TranslationParameter>();
		var contentParameters = new System.Collections.Generic.List<TranslationParameter>();

		var nameParameter = new TranslationParameter(TranslationKeys.AnimalNameKey, "Azor");
		topicParameters.Add(nameParameter);
		contentParameters.Add(nameParameter);
		
		var typeParameter = new TranslationParameter(TranslationKeys.AnimalTypeKey, "Pies");
		topicParameters.Add(typeParameter);
		contentParameters.Add(typeParameter);

		// Builds the email on the AnimalHealthy key and attaches the two parameter arrays built
		// above.
		var myEvent = new SendEmailEvent(TranslationKeys.AnimalHealthy)
		{
			TopicParameters = topicParameters.ToArray(),
			ContentParameters = contentParameters.ToArray()
		};
		_signalBus.Fire(myEvent);
	}

	private void HealAll()
	{
		_signalBus.Fire(new HealAllDiseasesOffAllAnimalsEvent());
	}

	private void AllAnimalsHappy()
	{
		// Zenject's TryFire does nothing, rather than throwing, when the signal has no declared
		// binding.
		_signalBus.TryFire(new MakeAllAnimalsHappyEvent());
	}

	private void AdoptAnimal()
	{
		// Takes the first owned animal and registers a deal for it, passing 100 and an empty
		// string. It then asks for a random human for that deal, passing false and
		// AnimalType.None.
		var animal = _myAnimals.GetAnimals()[0];
		var deal = _humansDatabase.AddAnimal(animal, 100, "");
		var human = _humansDatabase.RandomHuman(deal, false, AnimalType.None);
		if (human == null) { return; }
		if (animal == null) { return; }
		
		// Links both sides of the match: the human gets the animal's info and key, and the animal
		// stores the human's key.
		human.Animal = animal.AnimalInfo;
		human.AnimalsKey = animal.AnimalInfo.Key;
		animal.AnimalInfo.MatchedToHumanKey = human.Key;
		_signalBus.Fire(new PassHumanWaitingToArriveEvent()
		{
			Human = human
		});
	}

	private void GetRandomAnimal()
	{
		// GetRandomAnimal leaves the type choice to AnimalsToTake, while each Generate handler
		// below passes one fixed AnimalType.
		_animalsToTake.GenerateAndAdoptRandomAnimal();
	}

	private void GenerateDog()
	{
		_animalsToTake.GenerateAndAdoptAnimalOfType(AnimalType.Dog);
	}

	private void GenerateCat()
	{
		_animalsToTake.GenerateAndAdoptAnimalOfType(AnimalType.Cat);
	}

	private void GeneratePuppy()
	{
		_animalsToTake.GenerateAndAdoptAnimalOfType(AnimalType.Puppy);
	}

	private void GenerateKitten()
	{
		_animalsToTake.GenerateAndAdoptAnimalOfType(AnimalType.Kitten);
	}

	private void GenerateHorse()
	{
		_animalsToTake.GenerateAndAdoptAnimalOfType(AnimalType.Horse);
	}

	private void ResetSteamStats()
	{
		steamCommunicator.ResetAllStats();
	}
}
