/// <summary>
/// Picks a Russian noun form for a count: last two digits 11–19 give plural, otherwise last digit 1
/// gives nominativ, 2–4 genetiv, anything else plural; e.g. 21 → nominativ, 112 → plural.
/// </summary>
public static class RuHelper
{
    public static string GetDeclension(int number, string nominativ, string genetiv, string plural)
    {
        number = number % 100;
        if (number >= 11 && number <= 19)
        {
            return plural;
        }

        int i = number % 10;

        switch (i)
        {
            case (1):
                return nominativ;
            case (2):
            case (3):
            case (4):
                return genetiv;
            default:
                return plural;
        }
    }
}
