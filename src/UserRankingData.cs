/*
 * Holds one user's ranking entry: ID, name, portrait, rating and rank.
 */
using UnityEngine;

public class UserRankingData
{
    public string userID;
    public string userName;
    public string userPortrait;
    public int rating;
    public int ranking;
}
