/// <summary>
/// A method reference that takes one bool, state, and returns nothing.
/// </summary>
public delegate void DelegateDownloader(bool state);
