/// <summary>
/// A fill percent, 0..100 as TextureFillCounter reports it.
/// </summary>
public delegate void ReturnPercent(float percent);
