/*
 * Drives matching of an animal with a prospective human. SetAnimal and SetHuman store the current
 * pair and filter the opposite computer list, and CheckCompatiblity picks which feedback object or
 * match button to show. The match button leads through a confirmation notification into
 * PerformAdoption, which links the pair, prunes ads and competing humans in HumansDatabase, and
 * fires signals announcing the owner's arrival. The Animal and Human properties are shared state,
 * read both by the button handler and by the confirmation callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class AdoptionMatchSystem : MonoBehaviour
{
   public AnimalInfo Animal { get; private set; }
   public Human Human { get; private set; }

   [Inject] private readonly ComputerHumanList _humanList;
   [Inject] private readonly HumansDatabase _humans;
   [Inject] private readonly HumanMoreInfoPanel _humanMoreInfo;
   [Inject] private readonly ComputerAdoptedAnimalsList _animalList;
   [Inject] private readonly SignalBus _signalBus;

   [SerializeField] private Button _matchButton;
   [SerializeField] private GameObject _matchedFeedback;
   [SerializeField] private GameObject _notMatchablefeedback;

   private void Start()
   {
      _matchButton.onClick.AddListener(() =>
      {
         PerformAdoptionButton();
      });
      
      // With nothing selected yet, this hides both feedback objects and the match button.
      CheckCompatiblity();
   }

   private void OnEnable()
   {
      // While enabled, each ShowMoreInfoEvent selects its animal here.
      _signalBus.Subscribe<ShowMoreInfoEvent>(SetAnimal);
   }

   private void OnDisable()
   {
      _signalBus.Unsubscribe<ShowMoreInfoEvent>(SetAnimal);
   }

   public void SetAnimal(AnimalInfo animal = null)
   {
      // Selecting the same animal again returns early, so the list filters and feedback are not
      // reset.
      if (Animal == animal)
         return;
      
      Animal = animal;
      
      if (Animal != null)
      {
         // An animal that is already matched narrows the human list to its matched human.
         // Otherwise the list is filtered to humans suited to this animal.
         if (!string.IsNullOrEmpty(Animal.MatchedToHumanKey))
         {
            _humanList.SetHumanKey(Animal.MatchedToHumanKey);
         }
         else
         {
            _humanList.SetHumanKey(null);
            _humanList.SetAnimalFilter(Animal);
         }
      }
      else
      {
         _humanList.SetHumanKey(null);
         _humanList.SetAnimalFilter(null);
      }

      CheckCompatiblity();
   }

   public void SetAnimal(ShowMoreInfoEvent myEvent)
   {
      SetAnimal(myEvent.AnimalInfo);
   }

   public void SetHuman(Human human = null)
   {
      if (Human == human)
         return;
      
      Human = human;

      if (Human != null)
      {
         _animalList.SetSpecificAnimalFilter((Human));
      }
      else
      {
         _animalList.SetSpecificAnimalFilter(null);
      }

      CheckCompatiblity();
   }
   
   public void CheckCompatiblity()
   {
      // Checks run in priority order. An adopted animal hides everything, an existing match shows
      // the matched feedback, and a compatible pair shows the button. A complete but incompatible
      // pair shows the not-matchable feedback, and an incomplete selection hides all three.
      if (Animal != null && Animal.PlayerOwnAdoptionInfo != null && Animal.PlayerOwnAdoptionInfo.IsAdopted)
      {
         _notMatchablefeedback.SetActive(false);
         _matchedFeedback.SetActive(false);
         _matchButton.gameObject.SetActive(false);
         return;
      }
      
      if (AreMatched(Animal, Human))
      {
         _notMatchablefeedback.SetActive(false);
         _matchedFeedback.SetActive(true);
         _matchButton.gameObject.SetActive(false);
         return;
      }
      
      if (AreCompatible(Animal,Human))
      {
         _notMatchablefeedback.SetActive(false);
         _matchedFeedback.SetActive(false);
         _matchButton.gameObject.SetActive(true);
         return;
      }

      if (Animal != null && Human != null)
      {
         _notMatchablefeedback.SetActive(true);
         _matchedFeedback.SetActive(false);
         _matchButton.gameObject.SetActive(false);
         return;
      }
      
      _notMatchablefeedback.SetActive(false);
      _matchedFeedback.SetActive(false);
      _matchButton.gameObject.SetActive(false);
   }

   public bool AreMatched(AnimalInfo animal, Human human)
   {
      if (animal == null)
         return false;
      if (human == null)
         return false;
      
      if (animal.MatchedToHumanKey == human.Key)
      {
         return true;
      }
      
      return false;
   }

   public bool AreCompatible(AnimalInfo animal, Human human)
   {
      if (human == null)
         return false;
      
      if (animal == null)
         return false;

      // An animal already matched to a different human cannot pair with this one.
      if (!string.IsNullOrEmpty(animal.MatchedToHumanKey))
      {
         if (animal.MatchedToHumanKey != human.Key)
            return false;
      }
      
      // A human with no specific animal accepts any animal of their wanted type. A human with a
      // specific animal accepts only that same instance.
      if (human.Animal == null)
      {
         if (human.AnimalType == animal.Type)
         {
            return true;
         }
         else
         {
            return false;
         }
      }

      if (human.Animal != animal)
      {
         return false;
      }
      
      return true;
   }

   public void PerformAdoptionButton()
   {
      if (Animal == null)
         return;

      // Animals whose general status level is below 4 get an error message instead of the
      // confirmation.
      if (Animal.InternalState.GeneralStatusLevel < 4f)
      {
         _signalBus.Fire(new SendComputerMessageEvent()
         {
            ItsError = true,
            Message = TranslationKeys.NotReadyForAdoption
         });
         return;
      }

      _signalBus.Fire(new CreateNotificationEvent()
      {
         PositiveAction = () =>
         {
            // Human and Animal are read when the player confirms, not when the notification is
            // created, so the pair selected at that moment is the one adopted.
            PerformAdoption(Human, Animal);
         },
         TitleKey = TranslationKeys.AskForMatchTitle,
         NotificationKey = TranslationKeys.AskForMatchContent,
         NotificationTranslationParameters = new[]
         {
            new TranslationParameter(TranslationKeys.AnimalNameKey, Animal.Name),
         }
      });
   }
   
   public void PerformAdoption(Human human, AnimalInfo animal)
   {
      if (human == null)
      {
         _humanMoreInfo.CloseInfo();
         _signalBus.Fire(new SendComputerMessageEvent()
         {
            ItsError = true,
            Message = TranslationKeys.Error
         });
         return;
      }

      if (animal == null)
      {
         _animalList.HideMoreInfo();
         _signalBus.Fire(new SendComputerMessageEvent()
         {
            ItsError = true,
            Message = TranslationKeys.Error
         });
         return;
      }
      
      if (!AreCompatible(Animal, Human))
      {
         return;
      }

      // The link is written both ways: the human gets the animal and its key, and the animal gets
      // the human's key, which AreMatched and AreCompatible read later.
      human.Animal = animal;
      human.AnimalsKey = animal.Key;
      animal.MatchedToHumanKey = human.Key;
      // Removes the animal's ad and every other human waiting for the same animal.
      _humans.RemoveAd(animal);
      _humans.RemoveAllOtherHumansWithSameAnimal(human);

      _signalBus.Fire(new PassActionEvent()
      {
         Action = PlayerAction.MatchHumanWithAnimal
      });
      
      _signalBus.Fire(new PassHumanWaitingToArriveEvent()
      {
         Human = human
      });
      
      _signalBus.Fire(new SendNotificationEvent(TranslationKeys.OwnerCommingSoon));
      
      _humanMoreInfo.CloseInfo();
      _animalList.HideMoreInfo();
   }
}
