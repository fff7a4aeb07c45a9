using System.Collections.Generic;
using Game.Databases.Upgrades;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UI;
using Zenject;

namespace Player
{
    /// <summary>
    /// What taking and handling photos uses, composed as Prefabs does: the two cameras (one prints the photo, one
    /// sends it to the computer), the printed photos, the scanner and the picture frames (ItemsFiles'
    /// "Prefabs/&lt;id&gt;"); the printer beside the computer and the computer's photo screens (preview, editing,
    /// export, frame order). The camera's picture is what its lens renders into its render texture (blank here).
    /// </summary>
    public static class PhotoPrefabs
    {
        public static void Register()
        {
            foreach (ItemID id in new[] { ItemID.Accessories_Camera, ItemID.Accessories_CameraNoPrint })
            {
                Resources.RegisterPrefab("Prefabs/" + id, () => Camera(id).gameObject);
            }
            foreach (ItemID id in new[] { ItemID.Other_Picture, ItemID.Other_BigPicture })
            {
                Resources.RegisterPrefab("Prefabs/" + id, () => Picture(id, ItemType.Other).gameObject);
            }
            foreach (ItemID id in new[] { ItemID.PictureFrame1, ItemID.PictureFrame2, ItemID.PictureFrame3, ItemID.PictureFrame4, ItemID.PictureFrame5 })
            {
                Resources.RegisterPrefab("Prefabs/" + id, () => Frame(id).gameObject);
            }
            Resources.RegisterPrefab("Prefabs/" + ItemID.Other_Scanner, () => Scanner().gameObject);
        }

        /// <summary>
        /// A camera: held, its first use raises it to the eye (its lens and screen on; with the photographer add-on its
        /// more-settings panel too), the next takes a photo (its clip renders the picture, then makes the photo of it).
        /// </summary>
        public static CameraInfo Camera(ItemID id)
        {
            GameObject root = PlayerLoop.CreatePrefab(id.ToString());
            Prefabs.Info(root, id, ItemType.Accessorie);
            root.AddComponent<Rigidbody>();
            root.AddComponent<BoxCollider>().size = new Vector3(0.15f, 0.1f, 0.1f);
            AudioSource audio = root.AddComponent<AudioSource>();
            root.AddComponent<Animator>();
            root.AddComponent<AnimatorClips>()
                .Add("Take photo", (0.1f, "CreateTexture"), (0.6f, "CreatePhoto"))
                .Add("Take photo no print", (0.1f, "CreateTexture"), (0.6f, "CreatePhoto"));
            MeshRenderer model = Prefabs.Child<MeshRenderer>(root, "Model");
            model.sharedMaterial = new Material();
            CameraInfo camera = root.AddComponent<CameraInfo>();
            camera.InteractableType = InteractableTypes.Camera;
            camera.UsableWhileHolding = true;
            camera.MyRenderer = model;
            Prefabs.SetField(camera, "_sendToComputer", id == ItemID.Accessories_CameraNoPrint);
            Prefabs.SetField(camera, "_audioSrc", audio);
            Prefabs.SetField(camera, "_photo", Resources.Load<GameObject>("Prefabs/" + ItemID.Other_Picture).GetComponent<Photo>());

            UnityEngine.Camera lens = Prefabs.Child<UnityEngine.Camera>(root, "Lens");
            lens.targetTexture = new RenderTexture(160, 90, 24);
            lens.gameObject.SetActive(false);
            Prefabs.SetField(camera, "_camera", lens);
            Prefabs.SetField(camera, "_screen", Prefabs.Hidden(root, "Screen"));
            Prefabs.SetField(camera, "_animalNameText", Prefabs.Child<TextMeshProUGUI>(root, "Animal Name"));
            Prefabs.SetField(camera, "_detectedAnimalIcon", Prefabs.Hidden(root, "Detected Animal Icon"));
            Prefabs.SetField(camera, "_obstacleIndicator", Prefabs.Hidden(root, "Obstacle Indicator"));
            Prefabs.SetField(camera, "_moreSettingText", Prefabs.Hidden(root, "More Setting Text"));
            Slider zoom = Prefabs.Child<Slider>(root, "Zoom Bar");
            Prefabs.SetField(camera, "_zoomBar", zoom);
            Prefabs.SetField(camera, "_zoomAnimator", zoom.gameObject.AddComponent<Animator>());
            ItemCameraController controller = Prefabs.Child<ItemCameraController>(root, "Camera Controller");
            Prefabs.SetField(controller, "_cameraPoint", controller.gameObject);
            Prefabs.SetField(camera, "_cameraController", controller);
            Volume postprocessing = Prefabs.Child<Volume>(root, "Photo Postprocessing");
            postprocessing.sharedProfile = ScriptableObject.CreateInstance<VolumeProfile>();
            foreach (System.Type component in new[] { typeof(DepthOfField), typeof(Exposure), typeof(ColorAdjustments), typeof(Vignette) })
            {
                postprocessing.sharedProfile.Add(component, true);
            }
            Prefabs.SetField(camera, "_photoPostprocessing", postprocessing.gameObject);
            Prefabs.SetField(camera, "_moreSettingController", MoreSettings(root, camera, lens, postprocessing).gameObject);
            Placeholders.FillHierarchy(root);
            return camera;
        }

        /// <summary>
        /// The camera's more settings (hidden until raised with the add-on): a row for each setting, its slider over the
        /// setting's range, the focus toggle and the reset as switches.
        /// </summary>
        private static CameraMoreSettingController MoreSettings(GameObject root, CameraInfo camera, UnityEngine.Camera lens, Volume postprocessing)
        {
            CameraMoreSettingController settings = Prefabs.Child<CameraMoreSettingController>(root, "More Settings");
            settings.gameObject.SetActive(false);
            Prefabs.SetField(settings, "_cameraInfo", camera);
            Prefabs.SetField(settings, "_camera", lens);
            Prefabs.SetField(settings, "_postProcessingVolume", postprocessing);
            Prefabs.SetField(settings, "_settingObject", Prefabs.Hidden(settings.gameObject, "Panel"));
            List<CameraMoreSettingController.SettingPanel> rows = new List<CameraMoreSettingController.SettingPanel>();
            foreach ((PhotoCameraSetting setting, float min, float max) in new[]
            {
                (PhotoCameraSetting.Zoom, 17f, 60f), (PhotoCameraSetting.Roll, -45f, 45f), (PhotoCameraSetting.FocusDistance, 0f, 20f),
                (PhotoCameraSetting.Aperture, 0f, 10f), (PhotoCameraSetting.Exposure, 0f, 20f), (PhotoCameraSetting.Contrast, -100f, 100f),
                (PhotoCameraSetting.Saturation, -100f, 100f), (PhotoCameraSetting.Vighette, 0f, 1f), (PhotoCameraSetting.FocusToggle, 0f, 1f),
                (PhotoCameraSetting.Reset, 0f, 1f)
            })
            {
                GameObject row = Prefabs.Child<Transform>(settings.gameObject, setting.ToString()).gameObject;
                Slider slider = Prefabs.Child<Slider>(row, "Slider");
                slider.minValue = min;
                slider.maxValue = max;
                rows.Add(new CameraMoreSettingController.SettingPanel
                {
                    Setting = setting,
                    Slider = slider,
                    SettingImage = row.AddComponent<Image>(),
                    Text = Prefabs.Child<TextMeshProUGUI>(row, "Text"),
                    ItsBool = setting == PhotoCameraSetting.FocusToggle || setting == PhotoCameraSetting.Reset,
                    BoolText = Prefabs.Child<I2.Loc.Localize>(row, "Value"),
                    LeftArrow = Prefabs.Child<Transform>(row, "Left Arrow").gameObject,
                    RightArrow = Prefabs.Child<Transform>(row, "Right Arrow").gameObject
                });
            }
            Prefabs.SetField(settings, "_settingPanels", rows);
            return settings;
        }

        /// <summary>
        /// A photo (the camera's printed one, the printer's big one, a frame): plainly instantiated by the camera and the
        /// printer, so its own context injects it; its picture is its renderer's texture; held, it is put on a scanner.
        /// </summary>
        public static Photo Picture(ItemID id, ItemType type)
        {
            GameObject root = PlayerLoop.CreatePrefab(id.ToString());
            root.AddComponent<GameObjectContext>();
            Prefabs.Info(root, id, type);
            root.AddComponent<Rigidbody>();
            root.AddComponent<BoxCollider>().size = new Vector3(0.15f, 0.01f, 0.1f);
            MeshRenderer picture = Prefabs.Child<MeshRenderer>(root, "Picture");
            picture.sharedMaterial = new Material();
            Photo photo = root.AddComponent<Photo>();
            photo.MyRenderer = picture;
            photo.Interactions.Add(new Interaction("", InteractableTypes.Scanner, InteractionTypes.UseFocused));
            Prefabs.SetField(photo, "_renderer", picture);
            Placeholders.FillHierarchy(root);
            return photo;
        }

        /// <summary>A picture frame: a photo that, delivered, takes the picture ordered for its kind of frame.</summary>
        public static Photo Frame(ItemID id)
        {
            Photo frame = Picture(id, ItemType.PictureFrame);
            frame.gameObject.AddComponent<FramePhotoLoader>();
            return frame;
        }

        /// <summary>
        /// The scanner: a held photo put on it is laid on its glass, scanned (its clip: the sound, the photo shown on the
        /// computer, the photo put out at its side) and left there to pick up.
        /// </summary>
        public static Scanner Scanner()
        {
            GameObject root = PlayerLoop.CreatePrefab(ItemID.Other_Scanner.ToString());
            Prefabs.Info(root, ItemID.Other_Scanner, ItemType.Other);
            root.AddComponent<Rigidbody>();
            root.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.1f, 0.4f);
            AudioSource audio = root.AddComponent<AudioSource>();
            root.AddComponent<Animator>();
            root.AddComponent<AnimatorClips>()
                .Add("Start scan", (1f, "StartPlacing"), (3f, "SendToComputer"), (3.5f, "MovePhoto"), (4.5f, "RemovePhoto"));
            Scanner scanner = root.AddComponent<Scanner>();
            scanner.InteractableType = InteractableTypes.Scanner;
            Transform glass = Prefabs.Child<Transform>(root, "Photo Point On Scanner");
            glass.localPosition = new Vector3(0f, 0.1f, 0f);
            Transform side = Prefabs.Child<Transform>(root, "Photo Point");
            side.localPosition = new Vector3(0.4f, 0.05f, 0f);
            Prefabs.SetField(scanner, "_photoPointOnScanner", glass);
            Prefabs.SetField(scanner, "_photoPoint", side);
            Prefabs.SetField(scanner, "_audioSrc", audio);
            Placeholders.FillHierarchy(root);
            return scanner;
        }

        /// <summary>
        /// What the shelter holds for photos: the printer and the scanner beside the computer (the tutorials' printed photo
        /// is scanned to show on the computer, with the shop locked) and the computer's photo screens.
        /// </summary>
        public static void Shelter(Scenes.SceneKit scene)
        {
            Printer printer = Printer(scene);
            Object.Instantiate(Resources.Load<GameObject>("Prefabs/" + ItemID.Other_Scanner), new Vector3(2.1f, 0.8f, 0f), Quaternion.identity);
            ComputerPhotosList photos = Object.FindObjectOfType<ComputerPhotosList>(true);
            if (photos != null)
            {
                PhotoScreens(photos, printer);
            }
        }

        /// <summary>
        /// The printer: it prints the photos sent to it one after the other; its clip lays each big photo in its tray,
        /// then lets it out to be picked up.
        /// </summary>
        public static Printer Printer(Scenes.SceneKit scene)
        {
            Printer printer = scene.Add<Printer>("Printer");
            printer.transform.position = new Vector3(1.5f, 0.8f, 0f);
            printer.gameObject.AddComponent<Animator>();
            printer.gameObject.AddComponent<AnimatorClips>()
                .Add("Print", (1f, nameof(global::Printer.SetPhotoParent)), (3f, nameof(global::Printer.FinishPrinting)));
            Prefabs.SetField(printer, "_bigPhoto", Resources.Load<GameObject>("Prefabs/" + ItemID.Other_BigPicture));
            Prefabs.SetField(printer, "_paperPoint", Prefabs.Child<Transform>(printer.gameObject, "Paper Point"));
            Prefabs.SetField(printer, "_audioSrc", printer.gameObject.AddComponent<AudioSource>());
            return printer;
        }

        /// <summary>
        /// The gallery, an app of the computer's desktop (its icon shows it); its delete-mode and cancel buttons, its
        /// photo preview (print, edit, export, order a frame, delete; the upload button instead while another screen
        /// waits for a photo) and the three screens it opens, as children of the computer, each button wired to its
        /// handler.
        /// </summary>
        public static void PhotoScreens(ComputerPhotosList photos, Printer printer)
        {
            GameObject computer = photos.transform.parent.gameObject;
            AppWindow gallery = ComputerApps.App(photos.gameObject);
            GameObject desktop = computer.transform.Find("Screen/Desktop").gameObject;
            Prefabs.Button(desktop, "Photos Icon", gallery.Show);
            ComputerHideAllApps home = desktop.GetComponentInChildren<ComputerHideAllApps>(true);
            Prefabs.SetField(home, "_apps", new List<AppWindow>((AppWindow[])Prefabs.GetField(home, "_apps")) { gallery }.ToArray());
            AdoptionApp.AdScreen(computer, gallery);
            Prefabs.Button(photos.gameObject, "Photos Delete Mode Button", photos.SwitchDeleteMode);
            Button cancel = Prefabs.Button(photos.gameObject, "Photos Cancel Button", photos.CancelSend);
            cancel.gameObject.SetActive(false);
            Prefabs.SetField(photos, "_cancelButton", cancel.gameObject);
            // The preview hears, while its panel is hidden, that another screen waits for a photo; the panel is shown as
            // a photo is opened.
            PhotoPreviewScreen preview = Prefabs.Child<PhotoPreviewScreen>(computer, "Photo Preview");
            GameObject panel = Prefabs.Hidden(preview.gameObject, "Panel");
            Prefabs.SetField(photos, "_previewScreen", preview);
            Prefabs.SetField(photos, "_previewScreenObj", panel);
            Prefabs.SetField(preview, "_image", Prefabs.Child<Image>(panel, "Photo"));
            Prefabs.SetField(preview, "_typeOfAnimal", Prefabs.Child<TextMeshProUGUI>(panel, "Type Of Animal"));
            Prefabs.SetField(preview, "_animalName", Prefabs.Child<TextMeshProUGUI>(panel, "Animal Name"));
            Prefabs.SetField(preview, "_printer", printer);
            Prefabs.SetField(preview, "_editPhotoScreen", EditScreen(computer));
            Prefabs.SetField(preview, "_sharePhotoScreen", ShareScreen(computer));
            Prefabs.SetField(preview, "_orderFrameScreen", FrameOrderScreen(computer));
            Button upload = Prefabs.Button(panel, "Upload Photo Button", preview.SendImage);
            upload.gameObject.SetActive(false);
            Prefabs.SetField(preview, "_uploadButton", upload.gameObject);
            Prefabs.SetField(preview, "_buttonsToDisableWhileSelectingPhoto", new List<GameObject>
            {
                Prefabs.Button(panel, "Print Photo Button", preview.Print).gameObject,
                Prefabs.Button(panel, "Edit Photo Button", preview.EditPhoto).gameObject,
                Prefabs.Button(panel, "Share Photo Button", preview.SharePhoto).gameObject,
                Prefabs.Button(panel, "Order Frame Button", preview.OrderPicture).gameObject,
                Prefabs.Button(panel, "Delete Photo Button", preview.Delete).gameObject
            });
        }

        /// <summary>The editor: its preview, the colour and grey sliders (their ranges, the values the code adds), the effect, reset and save buttons.</summary>
        private static ComputerEditPhoto EditScreen(GameObject computer)
        {
            ComputerEditPhoto edit = Prefabs.Child<ComputerEditPhoto>(computer, "Edit Photo Screen");
            edit.gameObject.SetActive(false);
            Prefabs.SetField(edit, "_photoPreview", Prefabs.Child<Image>(edit.gameObject, "Preview"));
            List<Slider> sliders = new List<Slider>();
            foreach ((string name, float min, UnityEngine.Events.UnityAction<float> handler) in new (string, float, UnityEngine.Events.UnityAction<float>)[]
            {
                ("Red", -255f, edit.ChangeRed), ("Green", -255f, edit.ChangeGreen), ("Blue", -255f, edit.ChangeBlue), ("Black And White", 0f, edit.ChangeBlackAndWhite)
            })
            {
                Slider slider = Prefabs.Child<Slider>(edit.gameObject, name + " Slider");
                slider.minValue = min;
                slider.maxValue = 255f;
                slider.onValueChanged.AddListener(handler);
                sliders.Add(slider);
            }
            Prefabs.SetField(edit, "_slidersToReset", sliders.ToArray());
            Prefabs.Button(edit.gameObject, "Next Effect Button", edit.SetNextPhotoEffect);
            Prefabs.Button(edit.gameObject, "Previous Effect Button", edit.SetPrevPhotoEffect);
            Prefabs.Button(edit.gameObject, "Reset Effects Button", edit.ResetButton);
            Prefabs.Button(edit.gameObject, "Save Copy Button", edit.SaveCopy);
            return edit;
        }

        /// <summary>The export window: its preview and the buttons that save the photo to the pictures folder, open it, or share it on Steam.</summary>
        private static ComputerSharePictureWindow ShareScreen(GameObject computer)
        {
            ComputerSharePictureWindow share = Prefabs.Child<ComputerSharePictureWindow>(computer, "Share Photo Screen");
            share.gameObject.SetActive(false);
            Prefabs.SetField(share, "_photoPreview", Prefabs.Child<Image>(share.gameObject, "Preview"));
            Prefabs.Button(share.gameObject, "Save Photo Button", share.SaveToDisc);
            Prefabs.Button(share.gameObject, "Open Photos Folder Button", share.OpenFolder);
            Prefabs.Button(share.gameObject, "Share On Steam Button", share.SharePhotoOnSteam);
            return share;
        }

        /// <summary>
        /// The frame order: an entry (icon, price, colour, button) for each frame the items list, one colour for each of
        /// the five frames, and the Order button.
        /// </summary>
        private static ComputerFrameOrderScreen FrameOrderScreen(GameObject computer)
        {
            ComputerFrameOrderScreen order = Prefabs.Child<ComputerFrameOrderScreen>(computer, "Frame Order Screen");
            order.gameObject.SetActive(false);
            FramePanel panel = Prefabs.Panel<FramePanel>("Frame Panel");
            Prefabs.SetField(panel, "_audioSrc", panel.gameObject.AddComponent<AudioSource>());
            Placeholders.FillHierarchy(panel.gameObject);
            Prefabs.SetField(order, "_panelPrefab", panel.gameObject);
            Prefabs.SetField(order, "_panelsParent", Prefabs.Child<Transform>(order.gameObject, "Frames"));
            Prefabs.SetField(order, "_frameColors", new[] { Color.white, Color.black, Color.red, Color.green, Color.blue });
            Prefabs.Button(order.gameObject, "Place Frame Order Button", order.Order);
            return order;
        }
    }
}
