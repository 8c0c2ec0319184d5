// Stands in for Utage being compiled into the game's assembly: the game's copies of Utage classes reach its internal members.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Assembly-CSharp")]
