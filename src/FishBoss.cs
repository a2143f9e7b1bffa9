/// <summary>
/// A Fish whose move ending is reported to GameManager.instance via EventBossEndMove.
/// </summary>
public class FishBoss : Fish
{
    public string nameBoss;
    public int moneyBoss;

    public void EatBoss()
    {
        
    }

    public override void EndMove()
    {
        GameManager.instance.EventBossEndMove();
    }
}
