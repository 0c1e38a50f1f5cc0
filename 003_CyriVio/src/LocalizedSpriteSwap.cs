/*
 * Replaces the sprite at indexToLocalize with the flag for the current locale; an index outside
 * sprites, negative included, changes nothing.
 */
using UnityEngine;
using I2.Loc;

class LocalizedSpriteSwap : SpriteSwap
{
    [SerializeField]
    int indexToLocalize;
    public void UpdateFlag()
    {
        
        if (indexToLocalize>=0&&indexToLocalize<sprites.Length)
        {
            
            sprites[indexToLocalize] = SingletonBehaviour<GlobalAssets>.instance.GetFlag(LanguageHelper.GetLocaleCode());


        }
    }
}
