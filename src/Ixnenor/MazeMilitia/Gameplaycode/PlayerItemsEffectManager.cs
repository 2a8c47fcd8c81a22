/*
 * Turns the upgrade items a player owns into gameplay effects. ConfigureItemsFunctions walks the
 * global PlayerCustomizableItemsHolder list and picks each item whose itemId is a key in the
 * player's items dictionary. For each function entry of that item it creates one new effect object
 * and calls Initialize with that entry's value and time. The effects are not stored here: those
 * that subscribe to player or damage events stay alive through those delegates, while the rest
 * apply their change once.
 */
using torrelio.ui.mazemilitia;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using System.Collections.Generic;
    using UnityEngine;

    public class PlayerItemsEffectManager
    {
        private PlayerConfig _playerConfig;

        /// <summary>
        /// ConfigureItemsFunctions needs a non-null configuration; a null argument is simply not
        /// stored.
        /// </summary>
        public PlayerItemsEffectManager(PlayerConfig playerConfiguration)
        {
            if(playerConfiguration != null)
            {
                _playerConfig = playerConfiguration;
            }
        }

        public void ConfigureItemsFunctions()
        {
            // Order follows the holder's list, not the player's dictionary, so effects are applied
            // in the order the holder lists items.
            List<PlayerCustomizableItem> upgradeItemData = PlayerCustomizableItemsHolder.Instance.playerCustomizableItemList;

            for (int i = 0; i < upgradeItemData.Count; i++)
            {
                if (_playerConfig.items.ContainsKey(upgradeItemData[i].itemId))
                {
                    ConfigureItemFunctions(upgradeItemData[i]);
                }
            }
        }

        /// <summary>
        /// Each call creates fresh effect instances, so configuring the same player twice applies
        /// additive effects such as extra medkits again and adds further event subscriptions.
        /// </summary>
        private void ConfigureItemFunctions(PlayerCustomizableItem itemData)
        {
            float initialValue, time;

            for (int i = 0; i < itemData.functions.Count; i++)
            {
                initialValue = itemData.functions[i].value;
                time = itemData.functions[i].time;

                // Function types without a case here are ignored. The time value only matters to
                // the after-kill damage effects, which use it as the length of their effect
                // window.
                switch (itemData.functions[i].functions)
                {
                    case ItemFunctions.ppDamMinus:
                        new PulsePistolDamageEffect().Initialize(_playerConfig.player, initialValue, time);
                        break;

                    case ItemFunctions.headDamMinus:
                        new HeadshotDamageEffect().Initialize(_playerConfig.player, initialValue, time);
                        break;

                    case ItemFunctions.extraMedkit:
                        new ExtraMedkitEffect().Initialize(_playerConfig.player, initialValue, time);
                        break;

                    case ItemFunctions.extraGrenades:
                        new ExtraGrenadesEffect().Initialize(_playerConfig.player, initialValue, time);
                        break;

                    case ItemFunctions.healthPlus:
                        new HealthIncreaseEffect().Initialize(_playerConfig.player, initialValue, time);
                        break;

                    case ItemFunctions.armourHealthPlus:
                        new ArmourLifeIncreaseEffect().Initialize(_playerConfig.player, initialValue, time);
                        break;

                    case ItemFunctions.extraC4:
                        new ExtraRemoterC4Effect().Initialize(_playerConfig.player, initialValue, time);
                        break;

                    case ItemFunctions.damageMinus:
                        new DamageReductionEffect().Initialize(_playerConfig.player, initialValue, time);
                        break;

                    case ItemFunctions.speedPlus:
                        new SpeedIncreaseEffect().Initialize(_playerConfig.player, initialValue, time);
                        break;
                    case ItemFunctions.headDamMinusAfterKill:
                        new HeadShotDamageEffectAfterKill().Initialize(_playerConfig.player, initialValue, time);
                        break;

                    case ItemFunctions.healthAddPerKill:
                        new HealthIncreaseEffectAfterKill().Initialize(_playerConfig.player, initialValue, time);
                        break;

                    case ItemFunctions.damageMinusAfterKill:
                        new DamageReductionEffectAfterKill().Initialize(_playerConfig.player, initialValue, time);
                        break;
                }
            }
        }
    }
}
