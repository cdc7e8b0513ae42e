/*
 * Ammo display. InitBulletInfo picks the sprite set for the mission's gun type and sets the shown
 * count, or an infinite display for a negative count. UpdateBulletInfo then shows one sprite per
 * remaining bullet and updates the label. While fewer than 4 bullets remain, Update blinks the
 * matching flash sprites.
 */
using UnityEngine;

public class BulletGui : MonoBehaviour
{
	#region Fields
	
	//The sprites with the bullets
	public UISprite[] ArrayOfBullets;
	public UISprite[] ArrayOfFlashBullets;
	
	// The sprites with the bullet backs
	public UISprite BulletInfinite;
	public UISprite EmptyBullets;
	
	//The integer values showing how many bullets you got
	public UILabel BulletLabel;

    private bool isFlashing;
    private int bulletsLeft;
    private float lastFlash;
    private float flashSpeed = 0.2f;
	
	#endregion
	
	public void InitBulletInfo(int noOfBullets)
    {
        bulletsLeft = noOfBullets;

		// A gun type outside the three checked below leaves all three sprite names empty.
		string spriteBack = string.Empty;
		string sprite = string.Empty;
		string spriteFlash = string.Empty;

		// AK
		if(MissionManager.Instance.MissionGuntype == MissionManager.GunType.Assault)
		{
			sprite = "Bullets_AK";
			spriteBack = "Bullets-Back_AK";
			spriteFlash = "Ak-flash";
		}
		// Shotgun
		else if(MissionManager.Instance.MissionGuntype == MissionManager.GunType.Shotgun)
		{
			sprite = "Bullets_Shotgun";
			spriteBack = "Bullets-Back_Shotgun";
			spriteFlash = "Shotgun-flash";
		}
		// Sniper
		else if(MissionManager.Instance.MissionGuntype == MissionManager.GunType.Sniper)
		{
			sprite = "Bullets_Sniper";
			spriteBack = "Bullets-Back_Sniper";
			spriteFlash = "Sniper-flash";
		}

       // Zero and above is a counted magazine; any negative count takes the infinite branch.
       if(noOfBullets > -1)
       {
            for(int i = 0; i < ArrayOfBullets.Length; i++)
            {
				ArrayOfBullets[i].spriteName = sprite;
				// Example: 5 bullets with 8 sprites shows indices 0 to 4 and hides 5 to 7.
				// ArrayOfFlashBullets is indexed alongside, so it must be at least as long.
				ArrayOfBullets[i].enabled = i < noOfBullets;
				ArrayOfFlashBullets[i].spriteName = spriteFlash;
            }
            
            BulletLabel.text = "x" + noOfBullets;
            BulletLabel.enabled = true;
       }
       else
       {
            for(int i = 0; i < ArrayOfBullets.Length; i++)
            {
				ArrayOfBullets[i].spriteName = sprite;
                ArrayOfBullets[i].enabled = true;
				ArrayOfFlashBullets[i].spriteName = spriteFlash;
            }

            // In infinite mode all bullet sprites show, the infinite marker shows and the count
            // label hides.
            BulletInfinite.enabled = true;
            BulletLabel.enabled = false;
       }

		EmptyBullets.spriteName = spriteBack;
    }

    public void UpdateBulletInfo(int noOfBullets)
    {
        bulletsLeft = noOfBullets;
		
        // A negative count leaves the sprites, label and flashing state as they were.
        if(bulletsLeft < 0)
            return;
		
        for(int i = 0; i < ArrayOfBullets.Length; i++)
        {
            ArrayOfBullets[i].enabled = i < bulletsLeft;
        }
		
		BulletLabel.text = "x" + bulletsLeft;

        // Flashing runs for 0 to 3 bullets and stops again if the count rises to 4 or more.
        isFlashing = bulletsLeft < 4;
    }
	
	private void Update()
	{
        if(isFlashing)
        {
            FlashBullets();
        }
	}

    private void FlashBullets()
    {
        // The first flash sprite serves as the on/off state. Sprites stay lit for flashSpeed/2
        // (0.1 s) and dark for flashSpeed (0.2 s), so one cycle takes 0.3 s.
        if(ArrayOfFlashBullets[0].enabled)
        {
            if(Time.time - lastFlash > flashSpeed/2.0f)
            {
                for(int i = 0; i < ArrayOfFlashBullets.Length; i++)
                {
                    ArrayOfFlashBullets[i].enabled = false;
                }
                lastFlash = Time.time;
            }
        }
        else
        {
            if(Time.time - lastFlash > flashSpeed)
            {
                for(int i = 0; i < ArrayOfFlashBullets.Length; i++)
                {
                    // Only the flash sprites for remaining bullets light up; with 0 left, none do.
                    ArrayOfFlashBullets[i].enabled = i < bulletsLeft;
                }
                lastFlash = Time.time;
            }
        }
    }
}
