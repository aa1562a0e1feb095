/*
 * Each frame, maps the energy value from the FacialController singleton to one of four sweat
 * stages. It swaps the sweat sprite only when the stage changes and plays a breathing sound as
 * sweat gets heavier. lastStage starts at -1, so the first frame always applies a sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class SweatUI : MonoBehaviour
{
    [Header("Reference")]
    [SerializeField] private FacialController facialController;
    [SerializeField] private Image sweatImage;

    [Header("Sweat Sprites")]
    [SerializeField] private Sprite noSweat;
    [SerializeField] private Sprite lightSweat;
    [SerializeField] private Sprite heavySweat;
    [SerializeField] private Sprite extremeSweat;

    private int lastStage = -1;

    void Start()
    {
        // 按照单例获取实例
        facialController = MonoSingleton<FacialController>.Instance;
    }


    void Update()
    {
        if (facialController == null || sweatImage == null) return;

        // 获取 FacialController 中的全局情绪值
        int currentEnergy = facialController.GetCurrentEnergy();

        // 通过全局情绪值获取当前出汗阶段
        int newStage = GetSweatStage(currentEnergy);

        // 更新UI，出汗阶段改变时执行
        if (newStage != lastStage)
        {
            ApplySprite(newStage);
            lastStage = newStage;
        }
    }

    // 在这里定义情绪值与出汗阶段的关系 --------------------------------
    int GetSweatStage(int energy)
    {
        // The thresholds are exclusive: 161 gives no sweat, 160 gives light sweat, 80 gives heavy
        // sweat and 20 gives extreme sweat.
        if (energy > 160) return 0;               // noSweat
        if (energy > 80) return 1;                // light
        if (energy > 20) return 2;                // heavy
        return 3;                                 // extreme
    }

    void ApplySprite(int stage)
    {
        switch (stage)
        {
            case 0:
                sweatImage.sprite = noSweat; break;
            case 1:
                // The sound plays unless the sprite already shows light or heavy sweat, so easing
                // back from heavy to light stays silent.
                if (sweatImage.sprite != heavySweat && sweatImage.sprite != lightSweat)
                    AudioManager.Instance.PlaySFX("喘气1", 1f);
                sweatImage.sprite = lightSweat; break;
            case 2:
                // The sound plays unless the sprite already shows heavy or extreme sweat, so
                // recovering from extreme to heavy stays silent.
                if (sweatImage.sprite != extremeSweat && sweatImage.sprite != heavySweat)
                    AudioManager.Instance.PlaySFX("喘气2", 1f);
                sweatImage.sprite = heavySweat; break;
            case 3:
                // Reaching extreme sweat plays its sound from any other stage.
                if (sweatImage.sprite != extremeSweat)
                    AudioManager.Instance.PlaySFX("喘气3", 1f);
                sweatImage.sprite = extremeSweat; break;
        }
    }
}
