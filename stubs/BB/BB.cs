// Stand-in for the namespace BB, which the scripts import but take nothing from: written from the game's imports.
namespace BB { internal static class Imported { } }
