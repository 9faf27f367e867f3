// Stand-in for namespaces the game imports but uses nothing from (DOTween, Quest, UniRx.Triggers); a namespace exists across assemblies only with a type in it.
namespace DG.Tweening { internal static class Unused { } }
namespace DG.Tweening.Core { internal static class Unused { } }
namespace Quest { internal static class Unused { } }
namespace UniRx.Triggers { internal static class Unused { } }
