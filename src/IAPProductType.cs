/*
 * Lists purchase product kinds, with Unknown for products of neither kind.
 */
using UnityEngine;

public enum IAPProductType
{
    NonConsumable,
    Consumable,
    Unknown
}
