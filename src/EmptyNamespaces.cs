// Namespaces that some files import with `using` but that hold none of the game's types: every
// type those files use is global. C# only accepts a `using` of a namespace that exists, and a
// namespace exists only once a type is declared in it, so each gets one empty internal placeholder.
// Nothing refers to the placeholders.

namespace AnimalStates
{
    /// <summary>
    /// Static, so it can never be instantiated, and internal, so no other assembly sees it; the
    /// same class name repeats in every namespace below without clashing because each full name
    /// differs.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}

namespace Assets.Scripts.AreaManaging
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Bitmapped.Maintenance2
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Bitmapped.Maintenance2.DailyRewards
{
    /// <summary>
    /// Declaring a parent namespace does not create this child, so DailyRewards needs its own
    /// placeholder even though Bitmapped.Maintenance2 has one.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}

namespace Bitmapped.Maintenance2.Tutorial
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Bitmapped.Maintenance3
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Bitmapped.Maintenance3.Rewards
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace CityResources
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Code
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Code.Helpers
{
    /// <summary>
    /// Importing several of these namespaces in one file raises no ambiguity error, because C# only
    /// reports an ambiguous name where that simple name is actually written.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}

namespace Code.States
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Data.Animals
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Data.Customs
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace DataBaseClasses
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Game.Build.State
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Game.EventBusSystem
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Game.Player
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace GameMechanics.ScreenNotificationSubsystem
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Infrastructure.Financial
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace MainMenuSelection
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Managers
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Maniac.AdoptionCenter
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Medicine_mini_game_scripts_new.Finished
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Medicine_mini_game_scripts_new.Finished.Products
{
    /// <summary>
    /// A type in a nested namespace also brings every enclosing namespace into existence, so this
    /// class alone makes Medicine_mini_game_scripts_new.Finished importable as well.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}

namespace RalriZa.Audio.AudioManager
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Ranch.Sound
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Signals
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace StorageSystem
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace TranslationSystem
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace UI
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace UI.Computer
{
    /// <summary>
    /// The class body is empty: it only has to be a type declared in UI.Computer, and its own name
    /// does not matter.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}

namespace UI.Notification.Event
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace UI.Pause
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace UI_Main.PutDownPicker
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Visual.Translation
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace VitinariSimulator.AudioEnums
{
    /// <summary>
    /// Once any real type is declared in this namespace, the namespace exists without this class,
    /// and a using directive for it keeps compiling if the placeholder is deleted.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}
