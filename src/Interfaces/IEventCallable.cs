/// <summary>
/// Declares no members, so implementing it adds no methods to a type.
/// </summary>
public interface IEventCallable {
}
