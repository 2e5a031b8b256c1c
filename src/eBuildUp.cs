/// <summary>
/// Build direction passed to cTools.createDynamicPlane; cPlane uses Horizontal.
/// </summary>
public enum eBuildUp { Horizontal, Vertical }
