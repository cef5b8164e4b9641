/// <summary>
/// Anything that exposes a read-only string ID.
/// </summary>
public interface IIdentifiable {
    string ID { get; }
}
