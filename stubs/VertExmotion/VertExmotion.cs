// Stand-in for VertExmotion (namespace VertExmotion), which the scripts import but take nothing from: written from the game's imports.
namespace VertExmotion { internal static class Imported { } }
