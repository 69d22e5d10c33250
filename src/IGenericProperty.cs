/// <summary>
/// Requires implementers to expose a read-only property name string.
/// </summary>
public interface IGenericProperty
{
	string propertyName { get; }
}
