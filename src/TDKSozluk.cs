/*
 * Serializable string key/value pairs, held in a plain array.
 */
using System;

[Serializable]
public class TDKSozluk
{
    public TDKSozlukItem[] items;
}

[Serializable]
public class TDKSozlukItem
{
    public string key;
    public string value;
}
