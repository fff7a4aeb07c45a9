/*
 * Shows a preview of a captured photo and lets the player save it as a PNG under the user's
 * Pictures folder, open that folder, or hand it to Steam as a screenshot. Start builds and creates
 * the folder path, Initialize supplies the photo, and OnDisable drops it, so a later save does
 * nothing until a new photo is given.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Steamworks;

public class ComputerSharePictureWindow : MonoBehaviour
{
    [SerializeField] private Image _photoPreview;
    [SerializeField] private TextMeshProUGUI _photoPatch;

    private PhotoInfo _photoInfo;
    private string _savePhotosPath;

    private string _mainAnimalShelterFolderName = "Animal Shelter";
    private string _photosFolderName = "Photos";

    private ScreenshotHandle m_ScreenshotHandle;
    private void OnDisable()
    {
        _photoInfo = null;
        _photoPreview.sprite = null;
    }
    private void Start()
    {
        _savePhotosPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures).Replace(@"\", "/");

        if (!Directory.Exists(_savePhotosPath + "/" + _mainAnimalShelterFolderName))
        {
            Directory.CreateDirectory(_savePhotosPath + "/" + _mainAnimalShelterFolderName);
        }

        _savePhotosPath = _savePhotosPath + "/" + _mainAnimalShelterFolderName;

        if (!Directory.Exists(_savePhotosPath + "/" + _photosFolderName))
        {
            Directory.CreateDirectory(_savePhotosPath + "/" + _photosFolderName);
        }

        _savePhotosPath = _savePhotosPath + "/" + _photosFolderName;

        _photoPatch.text = _savePhotosPath;
    }
    public void Initialize(PhotoInfo photo)
    {
        _photoInfo = photo;
        _photoPreview.sprite = Sprite.Create(photo.photo, new Rect(0, 0, photo.photo.width, photo.photo.height), new Vector2(0.5f, 0.5f));
    }
    public void SaveToDisc()
    {
        if (_photoInfo == null)
        {
            return;
        }

        byte[] save = _photoInfo.photo.EncodeToPNG();
        string time = _photoInfo.Key;

        // The file is named after the photo's Key, so saving the same photo twice overwrites the
        // earlier file.
        File.WriteAllBytes(_savePhotosPath + "/" + time + ".png", _photoInfo.photo.EncodeToPNG());
    }
    public void OpenFolder()
    {
        Application.OpenURL("file://" + _savePhotosPath);
    }

    public void SharePhotoOnSteam()
    {
        if (!SteamManager.Initialized)
        {
            return;
        }

        // Unity's GetPixels returns rows starting at the bottom, so the texture is flipped first
        // to put the top row first in the buffer.
        Texture2D flipTexture = FlipTexture(_photoInfo.photo);

        var pixels = flipTexture.GetPixels();

        // Packs 3 bytes per pixel as RGB with alpha dropped, so a 2x2 photo gives 12 bytes. Each
        // channel is scaled to 255 and truncated, so 0.5 becomes 127.
        byte[] normalimg = new byte[pixels.Length * 3];
        int index = 0;
        int normIndex = 0;

        while (index < normalimg.Length)
        {
            normalimg[index] = (byte)(pixels[normIndex].r * 255);
            normalimg[index + 1] = (byte)(pixels[normIndex].g * 255);
            normalimg[index + 2] = (byte)(pixels[normIndex].b * 255);
            index += 3;
            normIndex++;
        }

        m_ScreenshotHandle = SteamScreenshots.WriteScreenshot(normalimg, (uint)normalimg.Length, flipTexture.width, flipTexture.height);
        print("SteamScreenshots.WriteScreenshot(" + normalimg + ", " + (uint)normalimg.Length + ", " + Screen.width + ", " + Screen.height + ") : " + m_ScreenshotHandle);
    }

    private Texture2D FlipTexture(Texture2D original)
    {
        Texture2D flipped = new Texture2D(original.width, original.height);

        int xN = original.width;
        int yN = original.height;


        for (int i = 0; i < xN; i++)
        {
            for (int j = 0; j < yN; j++)
            {
                // Pixel (i, j) moves to row yN - j - 1; with a height of 4, row 0 goes to 3 and
                // row 3 goes to 0.
                flipped.SetPixel(i, yN - j - 1, original.GetPixel(i, j));
            }
        }
        flipped.Apply();

        return flipped;
    }   
}
