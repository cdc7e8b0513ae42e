/// <summary>
/// The zombie models. Each skin holds one prefab a type, named after the value.
/// </summary>
public enum ZombieTypes
{
	Male,
	Female
}
