/*
 * Runs the bonus-menu album screen: a paged thumbnail grid of images and movies, a full-screen
 * viewer for images, and a round trip to the movie scene. Update sends input to either the grid
 * handlers (cursor, check marks, page slides) or the viewer handler, depending on whether
 * albumMenuWhenDisplayImage is active. The album data and the thumbnail manager are built lazily
 * on first access, so the first read of ThumbnailManagerObj loads the Lua list and spawns every
 * thumbnail. Static fields carry state across scene loads: the checked file names and the hidden
 * instance that is waiting for a movie to end.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System.Linq;
using System;

namespace Scene
{
	namespace BonusMenu
	{
		public class Album : BonusMenuBase
		{
			/// <summary>
			/// Filled and disabled in DisplayImage_Start so the grid behind the viewer ignores
			/// touches; CrossDown enables them again.
			/// </summary>
			private BoxCollider[] mainMenuColliders;

			private GameObject globalBackButton;
			public GameObject bonusMenu;
			public GameObject albumMenuWhenDisplayImage;
			public GameObject buttonParentInDisplayImage;
			public GameObject lButton;
			public GameObject rButton;
			public Transform thumbnailPrefab;
			public Transform tape;
			public Transform star;
			public Transform mainMenuInDisplayImage;
			public tk2dSprite kLeftShoulder;
			public tk2dSprite kRightShoulder;
			public tk2dSprite kSquare;
			public tk2dSprite kTriangle;
			public tk2dSprite kSelectInDisplayImage;
			public static tk2dSprite[] selectedImages;
			public tk2dTextMesh numberOfThumbnailPage;

			private tk2dSprite imageEvent = null;
			/// <summary>
			/// True while LoadImage is cross-fading; the viewer ignores cursor, shoulder and circle
			/// input until the second fade completes.
			/// </summary>
			private bool isFading;
			/// <summary>
			/// Static so the Album instance created after the movie scene loads can tell it is
			/// returning from a movie.
			/// </summary>
			private static bool isPlayVideo = false;
			private static GameObject lastAlbumObj;

			#region Display Image

			private AlbumDataImage[] _albumDataImage;
			private ThumbnailManager<AlbumDataImage> _thumbnailManager;
			private static List<string> _fileNameImages;
			private AlbumDataImage[] _displayImageData;
			private int _selectedDisplayImageDataIndex;
			public GameObject lButton2;
			public GameObject rButton2;

			/// <summary>
			/// Fills mainMenuColliders, so it must run before CrossDown. The viewer starts on the
			/// group whose representative file matches the grid cursor's selection.
			/// </summary>
			void DisplayImage_Start ()
			{
				// Prepare
				mainMenuColliders = GameObject.FindWithTag ("BonumMenu_Album_MainMenu").GetComponentsInChildren<BoxCollider> ();
				foreach (BoxCollider box in mainMenuColliders) {
					box.enabled = false;
				}
				tape.SetActive (false);

				// Show
				SelectedDisplayImageDataIndex = DisplayImageData.FindIndex (a => a.FileName == ThumbnailManagerObj.GetSelectedFileName);
				imageEvent = GenerateImageFromResource (imageEvent, DisplayImageData [SelectedDisplayImageDataIndex].FileName, mainMenuInDisplayImage, Vector3.back / 2);
				globalBackButton = GameObject.Find ("TK2D_BonusMenu_BackButton");
			}

			/// <summary>
			/// Turns the displayed image into a full-screen tk2d button with no sprite swaps or
			/// press scaling, and maps its press to the circle button.
			/// </summary>
			void AttachTK2DButtontoImageEvent ()
			{
				BoxCollider box = imageEvent.gameObject.AddComponent<BoxCollider> ();
				box.center = new Vector3 (0, 31.3f, 0);
				box.size = new Vector3 (960, 484.1f, 0.2f);

				tk2dButton button = imageEvent.gameObject.AddComponent<tk2dButton> ();
				button.viewCamera = GameObject.FindWithTag ("TK2D_Camera").GetComponent<Camera> ();
				button.buttonDownSprite = string.Empty;
				button.buttonUpSprite = string.Empty;
				button.buttonPressedSprite = string.Empty;
				button.targetScale = 1;
				button.scaleTime = 0;
				button.pressedWaitTime = 0;

				TK2DButtonEventToVitaButtonInput typedButton = button.gameObject.AddComponent<TK2DButtonEventToVitaButtonInput> ();
				typedButton.buttonFlag = global::VitaButtonInput.ButtonFlag.kCircle;
			}

			void DisplayImage_Update ()
			{
					if (VitaButtonInput.CROSS_DOWN (!isFading)) {
						if (!isFading) {
							CrossDown ();
						}
					} else if (VitaButtonInput.RIGHTSHOULDER_DOWN (!isFading)) {
						if (!isFading) {
							// The viewer index steps one group, then the grid cursor walks right
							// to match. On column 0 it wraps to the next row, and on row 0 to the
							// next page, which updates the page label. It repeats until the cursor
							// rests on a thumbnail that is neither a movie nor unknown.
							NextPreviousImage (1);
							do {
								ThumbnailManagerObj.MoveCursorToRight ();
								if (ThumbnailManagerObj.SelectedColumnIndex == 0) {
									ThumbnailManagerObj.MoveCursorDown ();
									if (ThumbnailManagerObj.SelectedRowIndex == 0) {
										ThumbnailManagerObj.MoveThumbnailToLeftWithoutSliding ();
										numberOfThumbnailPage.SetText (ThumbnailManagerObj.SelectedThumbnailIndex + 1 + "/" + ThumbnailManagerObj.GetAllThumbnailCount);
									}
								}
							} while (ThumbnailManagerObj.IsSelectedMovie || ThumbnailManagerObj.IsSelectedUnknown);
						}
					} else if (VitaButtonInput.LEFTSHOULDER_DOWN (!isFading)) {
						if (!isFading) {
							NextPreviousImage (-1);
							// Counts left steps; the inner loop skips movie and unknown
							// thumbnails, and the outer loop skips thumbnails whose renderer is
							// hidden.
							int counter = 0;
							do {
								do {
									// At the first cell of a page, the grid first moves back one
									// page without the slide animation.
									if (ThumbnailManagerObj.SelectedRowIndex == 0 && ThumbnailManagerObj.SelectedColumnIndex == 0) {
										ThumbnailManagerObj.MoveThumbnailToRightWithoutSliding ();
										numberOfThumbnailPage.SetText (ThumbnailManagerObj.SelectedThumbnailIndex + 1 + "/" + ThumbnailManagerObj.GetAllThumbnailCount);
									}

									ThumbnailManagerObj.MoveCursorToLeft ();

									// A left move that wraps to the last column moves up one row.
									if (ThumbnailManagerObj.SelectedColumnIndex == ThumbnailManagerObj.NumberOfColumn - 1) {
										ThumbnailManagerObj.MoveCursorUp ();
									}

									// After more than NumberOfColumn + 5 steps that land on column
									// 0, an extra row up is made and the count restarts.
									if (counter > ThumbnailManagerObj.NumberOfColumn + 5 && ThumbnailManagerObj.SelectedColumnIndex == 0) {
										ThumbnailManagerObj.MoveCursorUp ();
										counter = 0;
									} else {
										counter++;
									}
								} while (ThumbnailManagerObj.GetSelectedImage.GetComponent<Renderer>().enabled && (ThumbnailManagerObj.IsSelectedMovie || ThumbnailManagerObj.IsSelectedUnknown));
							} while (!ThumbnailManagerObj.GetSelectedImage.GetComponent<Renderer>().enabled);
						}
					} else if (VitaButtonInput.CIRCLE_DOWN (!isFading) && !isFading) {
							// Circle advances to the next image in the current image's group,
							// found by the sprite name now shown; a null result leaves the image
							// unchanged.
							AlbumDataImage nextData = ThumbnailManagerObj.GetNextDataInGroupByFileName (imageEvent.GetCurrentSpriteDef ().name);
							if (nextData != null) {
								LoadImage (nextData.FileName);
							}
					} else if (VitaButtonInput.SELECT_DOWN ()) {
						if (buttonParentInDisplayImage.gameObject.activeSelf) {
							// The guide buttons are hidden only when GuideButton finishes its
							// action for the select sprite. The callback removes itself so it runs
							// once per press.
							GuideButton.SetCompletedAction (kSelectInDisplayImage.GetInstanceID (),
								() => {
									buttonParentInDisplayImage.SetActive (false);
									globalBackButton.SetActive (false);
									GuideButton.RemoveCompletedAction (kSelectInDisplayImage.GetInstanceID ());
								}
							);
						} else {
							buttonParentInDisplayImage.SetActive (true);
							globalBackButton.SetActive (true);
						}
					}
			}

			/// <summary>
			/// inc is +1 or -1 here; the setter wraps the index, e.g. with 4 groups, 3 + 1 becomes
			/// 0 and 0 - 1 becomes 3.
			/// </summary>
			void NextPreviousImage (int inc)
			{
				SelectedDisplayImageDataIndex += inc;
				LoadImage (DisplayImageData [SelectedDisplayImageDataIndex].FileName);				
			}

			/// <summary>
			/// Fades the image to black over 0.5 s, swaps the sprite in oncomplete, then fades back
			/// up over 0.5 s. GuideButton stays disabled and isFading stays true until the second
			/// tween completes.
			/// </summary>
			void LoadImage (string fileName)
			{
				GuideButton.IsEnable = false;
				iTween.ValueTo (
					gameObject,
					iTween.Hash (
						"from", 1 / 1,
						"to", 0 / 1,
						"time", 0.5f,
						"onstart", (Action)(
							() => {
								isFading = true;
							}
						),
						"onupdate", (Action<float>)(
							(float rgb) => {
								imageEvent.color = new Color (rgb, rgb, rgb, 1);
							}
						),
						"oncomplete", (Action)(
							() => {
								imageEvent = GenerateImageFromResource (imageEvent, fileName, mainMenuInDisplayImage, Vector3.back / 2);
								// Starts the new sprite black so the fade-in begins from the same
								// colour the fade-out ended on.
								imageEvent.color = new Color (0, 0, 0, 1);
								iTween.ValueTo (
									gameObject,
									iTween.Hash (
										"from", 0 / 1,
										"to", 1 / 1,
										"time", 0.5f,
										"onupdate", (Action<float>)(
											(float rgb) => {
												imageEvent.color = new Color (rgb, rgb, rgb, 1);
											}
										),
										"oncomplete", (Action)(
											() => {
												isFading = false;
												GuideButton.IsEnable = true;
											}
										)
									)
								);
							}
						)
					)
				);
			}

			/// <summary>
			/// Leaves the viewer: it stops any running fade and clears isFading, because a stopped
			/// tween never reaches the oncomplete that would clear it.
			/// </summary>
			void CrossDown ()
			{
				foreach (BoxCollider box in mainMenuColliders) {
					box.enabled = true;
				}
				// Frees the textures of images loaded while viewing.
				Resources.UnloadUnusedAssets ();

				iTween.Stop (gameObject);
				isFading = false;			
				albumMenuWhenDisplayImage.GetComponent<MoveUI> ().SlideOut (
					() => {
						tape.SetActive (true);
						albumMenuWhenDisplayImage.SetActive (false);
						GuideButton.SetActiveGroup ("Main");
					}
				);
			}

			#endregion

			#region Slide Thumbnail

			/// <summary>
			/// Sets the grid arrows bobbing 3 units outward and back every 0.5 s, with no end.
			/// </summary>
			void SlideThumbnail_Start ()
			{
				// Show
				Vector3 og_lPos = lButton.transform.position;
				iTween.MoveTo (lButton, iTween.Hash (
						"position", new Vector3 (og_lPos.x - 3, og_lPos.y, og_lPos.z),
						"looptype", iTween.LoopType.pingPong,
						"time", 0.5f,
						"easetype", "linear"
				));

				Vector3 og = rButton.transform.position;
				iTween.MoveTo (rButton, iTween.Hash (
						"position", new Vector3 (og.x + 3, og.y, og.z),
						"looptype", iTween.LoopType.pingPong,
						"time", 0.5f,
						"easetype", "linear"
				));

			}

			/// <summary>
			/// Shoulder buttons slide a whole page. The tape and arrows are hidden until the
			/// slide's callback, so Update's lButton.activeSelf gate blocks input meanwhile.
			/// </summary>
			void SlideThumbnail_Update ()
			{
					if (VitaButtonInput.RIGHTSHOULDER_DOWN ()) {
						GuideButton.StartShine (kRightShoulder, "common_icon_next_on", "common_icon_next", () => { });
						ThumbnailManagerObj.MoveThumbnailToLeft (() => {
							tape.SetActive (true);
							lButton.SetActive (true);
							rButton.SetActive (true);
							numberOfThumbnailPage.SetText (ThumbnailManagerObj.SelectedThumbnailIndex + 1 + "/" + ThumbnailManagerObj.GetAllThumbnailCount);
						});
						tape.SetActive (false);
						lButton.SetActive (false);
						rButton.SetActive (false);
					} else if (VitaButtonInput.LEFTSHOULDER_DOWN ()) {
						GuideButton.StartShine (kLeftShoulder, "common_icon_back_on", "common_icon_back", () => { });
						ThumbnailManagerObj.MoveThumbnailToRight (() => {
							tape.SetActive (true);
							lButton.SetActive (true);
							rButton.SetActive (true);
							numberOfThumbnailPage.SetText (ThumbnailManagerObj.SelectedThumbnailIndex + 1 + "/" + ThumbnailManagerObj.GetAllThumbnailCount);
						});
						tape.SetActive (false);
						lButton.SetActive (false);
						rButton.SetActive (false);
					}						
			}

			void Tape_Update ()
			{
					if (VitaButtonInput.RIGHT_MOVEMENTCURSOR ()) {
						ThumbnailManagerObj.MoveCursorToRight ();
					} else if (VitaButtonInput.LEFT_MOVEMENTCURSOR ()) {
						ThumbnailManagerObj.MoveCursorToLeft ();
					} else if (VitaButtonInput.DOWN_MOVEMENTCURSOR ()) {
						ThumbnailManagerObj.MoveCursorDown ();
					} else if (VitaButtonInput.UP_MOVEMENTCURSOR ()) {
						ThumbnailManagerObj.MoveCursorUp ();
					} else if (VitaButtonInput.SQUARE_DOWN ()) {
						if (!ThumbnailManagerObj.IsSelectedUnknown && !ThumbnailManagerObj.IsSelectedMovie) {
							Transform check = ThumbnailManagerObj.GetSelectedImage.FindChild ("Check");
							check.GetComponent<Renderer> ().enabled = !check.GetComponent<Renderer> ().enabled;
						}
					} else if (VitaButtonInput.TRIANGLE_DOWN ()) {
						if (!ThumbnailManagerObj.IsSelectedUnknown && !ThumbnailManagerObj.IsSelectedMovie) {
							bool isAllCheck = ThumbnailManagerObj.GetAvailableImageData.All (d => d.transform.FindChild ("Check").GetComponent<Renderer> ().enabled);
							foreach (Transform im in ThumbnailManagerObj.GetAvailableImageData.Select (im => im.transform)) {
								im.FindChild ("Check").GetComponent<Renderer> ().enabled = !isAllCheck;
							}
						}
					}
			}

			#endregion

			#region AlbumData
			/// <summary>
			/// Loaded from Lua once. An entry is unknown when SystemData.album_flags at its ID is
			/// false, and unknown entries show the placeholder thumbnail.
			/// </summary>
			private AlbumDataImage[] AlbumData2 {
				get {
					if (_albumDataImage == null) {
						_albumDataImage = DeserializeLuaData<AlbumDataImage>("Database.AlbumList", true);
						for (int i = 0; i < _albumDataImage.Length; i++) {
							_albumDataImage [i].IsUnknown = !SystemData.album_flags [_albumDataImage [i].ID];
						}
					}
					return _albumDataImage;
				}
			}
			private ThumbnailManager<AlbumDataImage> ThumbnailManagerObj {
				get {
					if (_thumbnailManager == null) {
						_thumbnailManager = new ThumbnailManager<AlbumDataImage> (transform.Find ("Main - Menu"), thumbnailPrefab, tape);
						_thumbnailManager.Create (AlbumData2, 900f, true, 2, 3, true);
						for (int i = 0; i < _thumbnailManager.GetAllImages.Length; i++) {
							// Each thumbnail shows the Thumbnail of its first available data
							// entry.
							_thumbnailManager.GetAllImages [i].SetSprite (_thumbnailManager.GetFirstAvailableDataFrom<string> (_thumbnailManager.GetAllImages [i].transform, d => d.Thumbnail));
							if (!_thumbnailManager.GetFirstAvailableDataFrom<bool> (_thumbnailManager.GetAllImages [i].transform, a => a.IsMovie || a.IsUnknown)) {
								// Stars equal the number of known entries on the thumbnail, laid
								// out leftward from x = 12 in steps of 25: with three, at 12, -13
								// and -38.
								int num = _thumbnailManager.GetAllImages [i].GetComponents<AlbumDataImage> ().Where (a => !a.IsUnknown).Count ();
								float x_star = 12;
								for (int z = 0; z < num; z++) {
									Transform star_clone = (Transform)Instantiate (star);
									star_clone.parent = _thumbnailManager.GetAllImages [i].transform.FindChild ("Stars");
									star_clone.LocalPosition (x_star);
									x_star = x_star - 25;
								}
							}
						}
					}
					return _thumbnailManager;
				}
			}

			/// <summary>
			/// Static, so checked file names survive this object being destroyed; Update fills it
			/// on exit and Start restores the check marks from it.
			/// </summary>
			public static List<string> FileNameImages {
				get {
					if (_fileNameImages == null) {
						_fileNameImages = new List<string> ();
					}
                    return _fileNameImages;
                }
			}
			private AlbumDataImage[] DisplayImageData {
				get {
					if (_displayImageData == null) {
						// Pick image file which first image file in their group
						string[] groups = ThumbnailManagerObj.GetAvailableImageData
									.OrderBy (d => d.ID)
									.Select (d => d.Group)
									.Distinct ().ToArray ();

						_displayImageData = new AlbumDataImage[ groups.Length];
						for (int i = 0; i < _displayImageData.Length; i++) {
							_displayImageData [i] = ThumbnailManagerObj.GetAvailableImageData.First (d => d.Group == groups [i]);
						}
					}
					return _displayImageData;
				}
			}

			private int SelectedDisplayImageDataIndex {
				get {
					return _selectedDisplayImageDataIndex;
				}
				set {
					// Wraps only the two edge values: Length becomes 0 and -1 becomes Length - 1;
					// other values are stored as given.
					_selectedDisplayImageDataIndex = value == DisplayImageData.Length ? 0 : value == -1 ? DisplayImageData.Length - 1 : value;
				}
			}
			#endregion

			#region Start

			void Start ()
			{
				Vector3 og_lPos = lButton2.transform.localPosition;
				lButton2.transform.DOLocalMoveX(og_lPos.x - 3f, .5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);

				Vector3 og_rPos = rButton2.transform.localPosition;
				rButton2.transform.DOLocalMoveX(og_rPos.x + 3, .5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);

				// A new instance that finds isPlayVideo set re-enables the instance kept alive
				// during the movie, restarts the music and destroys itself.
				if (isPlayVideo) {
					lastAlbumObj.SetActive (true);
					isPlayVideo = false;
					lastAlbumObj = null;
					BonusAudioManager.Instance.PlayDefaultBGM ();
					Destroy (gameObject);
				} else {
					for (int i = 0; i < FileNameImages.Count; i++) {
						// Each saved name must match a thumbnail entry, since First throws when
						// none does.
						BonusExtension.SetRenderer (ThumbnailManagerObj.GetAllImages.SelectMany (img => img.GetComponents<AlbumDataImage> ()).First (img => img.FileName == FileNameImages [i]).transform.FindChild ("Check"),
						            true);
					}
					if (!BonusAudioManager.Instance.IsPlayingBGM) {
						BonusAudioManager.Instance.PlayDefaultBGM ();
					}
					// The tape and unselected thumbnails stay hidden until the slide-in completes,
					// and only then do the arrows start moving.
					tape.GetComponent<Renderer>().enabled = false;
					ThumbnailManagerObj.SetActiveUnselectedThumbnail (false);
                    numberOfThumbnailPage.SetText (ThumbnailManagerObj.SelectedThumbnailIndex + 1 + "/" + ThumbnailManagerObj.GetAllThumbnailCount);
                    MoveUI.SlideIn (() => {
						tape.GetComponent<Renderer>().enabled = true;
						ThumbnailManagerObj.SetActiveUnselectedThumbnail (true);
						SlideThumbnail_Start ();
					});
				}
			}

			void PushOKButton ()
			{
				if (!ThumbnailManagerObj.IsSelectedUnknown) {
					AudioSystem.Instance ().PlaySystem (AudioSystem.SystemClip.kDecide);
					// For a movie, this object is kept across the scene load and deactivated, and
					// the static fields record it so the next Album Start can bring it back.
					if (ThumbnailManagerObj.IsSelectedMovie) {
						GuideButton.enabled = false;
						isPlayVideo = true;
						lastAlbumObj = gameObject;
						DontDestroyOnLoad (gameObject);
						gameObject.SetActive (false);
						BonusAudioManager.Instance.StopBGM ();
						PlayMovieMain.Setup (ThumbnailManagerObj.GetSelectedFileName + ".mp4", "Album", true, false);
						Common.Instance ().LoadLevel ("PlayMovie");
					} else {
						GuideButton.SetActiveGroup ("AlbumImage");
						albumMenuWhenDisplayImage.SetActive (true);
						DisplayImage_Start ();
						albumMenuWhenDisplayImage.GetComponent<MoveUI> ().SlideIn ();
					}
				}
			}

			public void SetCursor (int row, int column)
			{
				ThumbnailManagerObj.MoveCursorByIndex (row, column);
			}

			public int GetCursorRow ()
			{
				return ThumbnailManagerObj.SelectedRowIndex;
			}

			public int GetCursorColumn ()
			{
				return ThumbnailManagerObj.SelectedColumnIndex;
			}

			#endregion

			#region Update

			void Update ()
			{
				// Re-enables GuideButton once a level-load fade is over; while it is off, no album
				// input is read.
				if (!Common.Instance().is_level_load_fading && !GuideButton.enabled) {
					GuideButton.enabled = true;
				}
				if (!GuideButton.enabled) {
					return;
				}
				
				// The arrows are inactive during page slides, so all input waits for the slide to
				// finish.
				if (lButton.activeSelf) {
					if (!albumMenuWhenDisplayImage.activeSelf) {
						Tape_Update ();
						SlideThumbnail_Update ();
						
						if (VitaButtonInput.CIRCLE_DOWN ()) {
							PushOKButton ();
						} else if (VitaButtonInput.CROSS_DOWN ()) {
							// Cross saves the file names of checked images, excluding unknown
							// entries and movies, before the screen slides out and is replaced by
							// a new bonus menu.
							FileNameImages.Clear ();
							AlbumDataImage[] album = ThumbnailManagerObj.GetAllImages.SelectMany (img => img.GetComponents<AlbumDataImage> ())
								.Where (img => !img.IsUnknown && !img.IsMovie && img.transform.FindChild ("Check").GetComponent<Renderer> ().enabled)
								.ToArray ();
							FileNameImages.AddRange (album.Select (i => i.FileName));
							iTween.Stop (lButton);
							iTween.Stop (rButton);
							tape.GetComponent<Renderer> ().enabled = false;
							ThumbnailManagerObj.SetActiveUnselectedThumbnail (false);
							if (imageEvent != null && imageEvent.Collection != null) {
								Destroy (imageEvent.Collection.gameObject);
							}
							MoveUI.SlideOut (() => {
								Instantiate (bonusMenu);
								Destroy (gameObject);
							});
						}
					} else {
						DisplayImage_Update ();
					}
				}
			}

			#endregion
		}
	}
}
