/*
 * Enumerations naming suits, doubling states and the four seats in North-East-South-West order.
 */
namespace Pbn2Html.Utils
{
  public enum eSuit { Spades, Hearts, Diamonds, Clubs, NoTrumps }
  public enum eDouble { NoDouble, Double, ReDouble }
  public enum ePlayer { North, East, South, West }
}
