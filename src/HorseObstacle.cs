/// <summary>
/// Something a ridden horse meets on its way (a fence to jump, a door to open); the saddle reports
/// it when the horse sees it ahead.
/// </summary>
public interface HorseObstacle
{
    void OnDetect(Saddle saddle);
}
