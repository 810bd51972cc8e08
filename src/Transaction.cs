/*
 * Plain data class of eight public string fields; prices, counts and times are all kept as text.
 */
using UnityEngine;

public class Transaction
{
    public string id;
    public string buyprice;
    public string submitTime;
    public string delayTime;
    public string endTime;
    public string itemid;
    public string itemcount;
    public string itemminprice;
}
