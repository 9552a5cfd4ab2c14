/*
 * Keeps the coin balance between 0 and MaximumMoney. Each change made through substract or Add is
 * written back to the user data and saved, and Main seeds both values on awake.
 */
using UnityEngine;

public static class ManagerMoney
{
    public static int Money { get; set; }
    public static int MaximumMoney { get; set; }

    public static void substract(int amount)
    {
        if (amount == 0)
            return;

        // Clamped at 0: with 30 coins, substract(40) leaves 0.
        Money = Mathf.Max(Money - amount, 0);
        updateData();
    }

    public static void Add(int amount)
    {
        if (amount == 0)
            return;
        
        // Clamped at the maximum: with 95 coins and a maximum of 99, Add(10) leaves 99.
        Money = Mathf.Min(Money + amount, MaximumMoney);
        updateData();
    }

    static void updateData()
    {
        ManagerUser.UserInfo.Money = Money;
        ManagerUser.DataSave();
    }

    public static bool canPay(int amount)
    {
        return (amount <= Money);
    }
    public static int getMoney()
    {
        return Money;
    }
    public static int getMaximumMoney()
    {
        return MaximumMoney;
    }
    public static void buyFreeAd()
    {
        ManagerUser.UserInfo.Advertisment = false;
    }

}
