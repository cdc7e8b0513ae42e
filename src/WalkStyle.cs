/// <summary>
/// How a zombie moves between points; the move tasks turn it into a CharacterAnimation state.
/// </summary>
public enum WalkStyle
{
	Walk,
	Shamble,
	Crawl,
	Run,
	Carry
}
