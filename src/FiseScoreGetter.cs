/*
 * Maps a raw score to a percentage band: 16 or less gives 0, 17 to 49 gives 50, 50 to 82 gives 75,
 * and 83 or more gives 100. For example, 60 yields 75.
 */
using EduUtils.Interface;
public class FiseScoreGetter : IStarsScoreGeter
{
    public int GetScore(int originalScore)
    {
        if (originalScore <= 16)
        {
            return 0;
        }
        else if (originalScore > 16 && originalScore < 50)
        {
            return 50;
        }
        else if (originalScore >= 50 && originalScore < 83)
        {
            return 75;
        }
        else
        {
            return 100;
        }
    }
}
