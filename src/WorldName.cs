/// <summary>
/// Four worlds in declared order, numbered 0 to 3.
/// </summary>
public enum WorldName
{
	World1,
	World2,
	World3,
	World4
}
