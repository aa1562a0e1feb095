/*
 * Shows health as a sprite chosen by the current value and clamps every change to 0..maxHp. It
 * raises OnHpZero when health reaches zero. ReduceHp and ResetHp both go through SetHp, and Awake
 * applies the Inspector value once at start.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class HpUI : MonoBehaviour
{
    [SerializeField] private Image hpImage;     // 显示血量
    [SerializeField] private int maxHp = 3;     // 最大血量
    [SerializeField] private int currentHp = 3; // 当前血量
    [SerializeField] private Sprite[] hpSprites;

    private bool hpZeroTriggered = false;
    public event Action OnHpZero;

    public int CurrentHp => currentHp;

    private void Awake()
    {
        SetHp(currentHp);
    }

    public void SetHp(int hp)
    {
        if (hpImage == null || hpSprites == null || hpSprites.Length == 0)
            return;

        int clamped = Mathf.Clamp(hp, 0, maxHp);

        // The sprite array is indexed by health, so it needs maxHp + 1 entries: with maxHp 3,
        // indices 0 to 3 need length 4; otherwise the change is dropped and currentHp keeps its
        // old value.
        if (clamped >= hpSprites.Length)
        {
            Debug.LogWarning("[HpUI] hpSprites 长度不足，检查 Inspector 配置");
            return;
        }

        currentHp = clamped;
        hpImage.sprite = hpSprites[currentHp];
        // OnHpZero fires once each time health reaches zero; health above zero (as after ResetHp)
        // arms it again.
        if (currentHp > 0) hpZeroTriggered = false;
        if (currentHp == 0 && !hpZeroTriggered)
        {
            hpZeroTriggered = true;
            Debug.Log("[HpUI] OnHpZero invoked!");
            OnHpZero?.Invoke();
        }
    }

    public void ReduceHp(int amount = 1)
    {
        SetHp(currentHp - amount);
    }

    public void ResetHp()
    {
        SetHp(maxHp);
    }
}
