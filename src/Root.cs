/// <summary>
/// Binds DataContainer to the Data.Root type and adds no members of its own.
/// </summary>
public class Root : DataContainer<Data.Root>
{
	
}
