// Namespaces the files import but take no type from.
namespace CommonLib.NetworkSocket { }
namespace CommonLib.NativeCalls { }
namespace CommonLib.PrefabReference { }
namespace CommonLib.SlidingBox { }
namespace CommonLib.View { }
namespace CommonLib.FakeImplementation { }
namespace UINavigation { }
namespace TransitionUI { }
