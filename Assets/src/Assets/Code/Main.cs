/*
 * Runs the game's menus, purchases and level loading from one Unity component. Awake prepares the
 * threading helpers and in-app billing. Start builds a WorldModel for each configured world, wires
 * the screens' click streams to a ScreenController, and subscribes to reactive values so that the
 * selected world, unlock state, purchases and remote configuration update the UI as they change.
 * Purchases pass through a parental gate and then purchaseItem, and unlocking everything feeds the
 * shared unlockedAll flag. Level loads go through a MENU, LOADING, PLAYING guard and finish in
 * afterLevelLoad once the loaded scene calls back through Level.onLoad.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Int;
using Assets.Code.Models;
using Assets.Code.Performance;
using Assets.Code.Screens;
using Assets.Code.Utils;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Config;
using com.beltelor.LORVARELLib.Algorithms;
using com.beltelor.LORVARELLib.Attributes;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Data.PrefValue;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Threads;
using OnePF;
using UnityEngine;
using Action = System.Action;
using Vector3 = UnityEngine.Vector3;
using Random = System.Random;
using SceneManager = UnityEngine.SceneManagement.SceneManager;

namespace Assets.Code {
  public class Main : MonoBehaviour, IMB_Awake, IMB_Start {
    /// <summary>
    /// Guards loadLevel: only MENU allows a new load. LOADING lasts until the scene's Level.onLoad
    /// callback fires, and PLAYING lasts until a non-play screen becomes active, which resets the
    /// state to MENU.
    /// </summary>
    private enum LoadState {
      MENU, LOADING, PLAYING
    }

    /// <summary>
    /// Product id for the unlock-everything purchase, shared by the buy-all buttons, the store
    /// purchase-state check and the price labels.
    /// </summary>
    public static string allPacksSku = "all_levels";

    /// <summary>
    /// Combined unlock flag fed by purchasedAll and batchUnlockedAll. Their subscribers OR each new
    /// value into it, so once it is true it stays true for the session.
    /// </summary>
    private readonly RxRef<bool> unlockedAll = new RxRef<bool>(false);
    public const bool useInterpolation = true;
    /// <summary>
    /// Static handle checked by the redeem-code button; while it is null, redeeming only logs an
    /// error.
    /// </summary>
    public static Batch.BatchPlugin batch = null;

    public ScreensBinding screens;
    public BaseCar car;
    public SpriteRenderer background;
    public AudioBinding audioBinding;
    public AudioSource backgroundAudio;
    public RxRef<WorldModel> selectedWorld;
    public UIClickForwarder noAds;
    public UIClickForwarder settings;
    public OfferwallButton offerwall;
    public Ferr2DT_PathTerrain menuTerrain;
    public GameObject splashGO;
    public GameObject mudSplashGo;
    public GameObject smokeGo;
    public Dialog dialogGO;
    public RateUs rateUs;
    public RectTransform canvasForeground;
    public DataForGameType gameData;
    /// <summary>
    /// Created in Start; the handlers below that switch screens all go through it.
    /// </summary>
    private ScreenController sc;
    /// <summary>
    /// One model per configured world, in the same order as gameData.worlds. Index 0 is unlocked at
    /// start and is reselected whenever the start screen shows.
    /// </summary>
    private WorldModel[] wModels;
    private LoadState loadState = LoadState.MENU;
    /// <summary>
    /// Scene name recorded by testMode so that reloadTest can load the same scene again.
    /// </summary>
    private string testLevelName;

    /// <summary>
    /// Persisted flags: one for the full purchase (always true in premium builds) and one for an
    /// unlock redeemed with a code.
    /// </summary>
    private IRxRef<bool> purchasedAll, batchUnlockedAll;

    /// <summary>
    /// One-shot callback, run at the end of Start and then cleared so it fires only once per
    /// assignment.
    /// </summary>
    public static Action onLoad;

    /// <summary>
    /// Initializes the async and main-thread helpers before anything that may schedule work on
    /// them. The performance test object is added only in the editor.
    /// </summary>
    public void Awake() {
      ASync.init();
      OnMainThread.init();

      initLORVARELGame();

      if (Application.isEditor) {
        new GameObject("Performance").AddComponent<PerformanceTest>();
      }
    }

    /// <summary>
    /// On iPhone this runs the iOS billing init. In non-premium builds, Android billing is
    /// initialized only when a public key is built in, and an extra store is added to the options
    /// when that store's key exists. A missing Android key only logs an error, and Android billing
    /// is then left uninitialized.
    /// </summary>
    private void initLORVARELGame() {
      if (Application.platform == RuntimePlatform.IPhonePlayer) {
        TLPIAB.initIOS();
      }

      if (!Defines.PREMIUM) {
        if (!String.IsNullOrEmpty(GeneratedBuildInfo.androidPublicKey)) {
          Action<Options> fn = null;

          if (!string.IsNullOrEmpty(GeneratedBuildInfo.aptoidePublicKey)) {
            // The callback edits the billing options: it appends the extra store's name and
            // registers its key under that name.
            fn = options => {
              options.availableStoreNames = options.availableStoreNames
                .addOne(OpenIAB_Android.STORE_APTOIDE);
              options.storeKeys
                .Add(OpenIAB_Android.STORE_APTOIDE, GeneratedBuildInfo.aptoidePublicKey);
            };
          }

          TLPIAB.init(GeneratedBuildInfo.androidPublicKey, fn);
        }
        else {
          Log.error($"Null or empty android public key! {GeneratedBuildInfo.androidPublicKey}");
        }
      }
      // setup runs only when LORVARELGame is not yet initialized, so a later Awake does not repeat it.
      if (!LORVARELGame.initialized) LORVARELGame.setup(createBatchCfg());
    }
    
    /// <summary>
    /// Always returns none, so setup gets no config for that service.
    /// </summary>
    private Option<BatchCfg> createBatchCfg() {
      return F.none<BatchCfg>();
    }

    /// <summary>
    /// Only the PRO_VERSION reference is known. It sets batchUnlockedAll, which through
    /// initPurchasedAll's subscription turns unlockedAll on; other references are only logged. This
    /// needs initPurchasedAll to have run first, because batchUnlockedAll is assigned there.
    /// </summary>
    private void batchRedeemFeatures(List<Batch.Feature> features) {
        foreach (var f in features) {
            if (f.Reference == "PRO_VERSION") {
                batchUnlockedAll.value = true;
            }
            else {
                Log.error($"[Batch] unknown feature reference: '{f.Reference}'");
            }
        }
    }

    /// <summary>
    /// Turns a redeem failure into a message for the user. Only INVALID_CODE looks at the error
    /// type. An unlisted type breaks out of the inner switch and, like any other reason, falls
    /// through to the generic message.
    /// </summary>
    private string batchFailReasonString(Batch.FailReason reason, Batch.CodeErrorInfo infos) {
        switch (reason) {
            case Batch.FailReason.CONNECTIVITY:
                return "Error connecting to the internet.";
            case Batch.FailReason.INVALID_CODE:
                switch (infos.Type) {
                     case Batch.CodeErrorInfoType.ALREADY_REDEEMED_CODE:
                        return "This code was already acquired.";
                    case Batch.CodeErrorInfoType.ALREADY_SEEN_OFFER:
                        return "You have already consumed this offer.";
                    case Batch.CodeErrorInfoType.CAPPING_REACHED:
                        return "Offer cap was already reached. Be quicker next time!";
                    case Batch.CodeErrorInfoType.EXPIRED_CODE:
                        return "This code has expired.";
                    case Batch.CodeErrorInfoType.INVALID_CODE:
                        return "The code you entered is invalid.";
                    case Batch.CodeErrorInfoType.NON_WINNING_CODE:
                        return "Not all conditions were met for this offer.";
                    case Batch.CodeErrorInfoType.NOT_STARTED_CAMPAIGN:
                        return "This promotion has not been started yet.";
                    case Batch.CodeErrorInfoType.NOT_TARGETED:
                        return "You are not eligible for this offer.";
                    case Batch.CodeErrorInfoType.UNSUPPORTED_OFFER:
                        return "Offer unsupported.";
                    case Batch.CodeErrorInfoType.SERVER_ERROR:
                        return "Server error.";
                    case Batch.CodeErrorInfoType.PAUSED_OFFER:
                        return "This offer was paused.";
                }
                break;
        }
        return "Unknown error while redeeming code.";
    }

    /// <summary>
    /// Must run after wModels is set, because the unlockedAll handler calls refreshPurchase, which
    /// iterates wModels.
    /// </summary>
    private void initPurchasedAll() {
      purchasedAll = Defines.PREMIUM
          ? RxRef.a(true)
          : PrefValue.boolean("purchased-all", false).toRxRef();

      batchUnlockedAll = PrefValue.boolean("batch-unlocked-all", false).toRxRef();

      // Each source is ORed in. For example, purchasedAll true followed by batchUnlockedAll false
      // leaves unlockedAll true, because a false value never clears it.
      purchasedAll.subscribe(b => unlockedAll.value = unlockedAll.value || b);
      batchUnlockedAll.subscribe(b => unlockedAll.value = unlockedAll.value || b);

      unlockedAll.subscribe(b => {
        // Once all content is unlocked, ads are switched off as soon as the ads instance is ready.
        // The refresh also runs for false values, but refreshPurchase does nothing then.
        if (b) LORVARELGame.instance.ads.onComplete(ads => ads.suicide());
        refreshPurchase();
      });
    }

    /// <summary>
    /// When all content is unlocked, this temporarily unlocks each world model and redraws world
    /// select.
    /// </summary>
    private void refreshPurchase() {
      if (unlockedAll.value) {
        foreach (var wModel in wModels) {
          wModel.unlockTemporary();
        }
        screens.worldSelect.refresh();
      }
    }

    /// <summary>
    /// Wires the menu flow. The order matters: worlds and initPurchasedAll come before the screens,
    /// sc is created before any handler reads sc.active, and screenChanged is subscribed only after
    /// the banner, no-ads and offerwall lists and their defaults exist.
    /// </summary>
    public void Start() {
      var gameData = getGameData();
      if (gameData.customBackButton) {
        screens.backButtonImage.sprite = gameData.customBackButton;
      }

      var worlds = gameData.worlds;
      // With only one world, the start button skips world select and goes straight to car select.
      var singleLevelPack = worlds.Length == 1;
      wModels = worlds.Select(w => new WorldModel(w)).ToArray();
      // The first world is always playable.
      wModels[0].unlockTemporary();

      if (Defines.FREE_WORLDS) {
        foreach (var worldModel in wModels) worldModel.unlockTemporary();
      }
      if (Defines.GAME_ORIGINAL) {
        foreach (var worldModel in wModels) {
          // In the original game, the world whose SKU is world_holiday is unlocked as well.
          if (worldModel.binding.androidSKU == "world_holiday") {
            worldModel.unlockTemporary();
          }
        }
      }

      initPurchasedAll();

      Application.targetFrameRate = 60;

      WaterSplash.init(splashGO, mudSplashGo, smokeGo);
      AudioPlayer.init(new AudioPlayer(audioBinding));
      Dialog.init(dialogGO, canvasForeground);
      rateUs.init();

      // A Level object already present in the scene means the scene was opened directly for
      // testing. In that case the start routine is skipped, and restart or next reload the test
      // scene.
      var isLevelTestMode = FindObjectOfType<Level>() != null;

      Option<LORVARELAds> adsOpt = Option<LORVARELAds>.None;

      selectedWorld = new RxRef<WorldModel>(wModels[0]);

      // The game type follows the concrete data subclass. Pony games put a customize screen
      // between start and world select; advanced games put a level info screen between level
      // select and play.
      var isPonyGame = gameData is DataForGameTypePony;
      var isAdvancedGame = gameData is DataForGameTypeAdvanced;
      PonyCustomizeScreen ponyScreen = null;
      AdvancedLevelInfoScreen advancedLevelInfoScreen = null;
      if (isPonyGame) {
        var data = (DataForGameTypePony) gameData;
        ponyScreen = screens.addCustomGameScreen(data.ponyScreenPrefab);
        ponyScreen.init(unlockedAll);
        ponyScreen.play.onClick.subscribe(__ => {
          sc.changeScreen(screens.worldSelect);
        });
        screens.noAds.unlockAllText.text = "Unlock all items";
      }
      if (isAdvancedGame) {
        var data = (DataForGameTypeAdvanced) gameData;
        advancedLevelInfoScreen = screens.addCustomGameScreen(data.advancedLevelInfoScreenPrefab);
      }      
      screens.init();
      screens.start.init(rateUs);
      screens.settings.init(worlds.Any(w => w.advancedMode));

      sc = new ScreenController(screens);
      sc.backClicked.subscribe(_ => buttonEvent("Back"));
      foreach (var s in screens.allScreens)
        s.init(selectedWorld);
      screens.worldSelect.init(wModels);
      screens.parentalGate.firstInit(sc);

      // The unlock screen receives incentivized-ad availability once ads are ready, and false
      // until then.
      screens.worldUnlock.init(LORVARELGame.instance.ads.map<IRxVal<bool>>(
        ads => ads.incentivizedAdAvailable).extractFuture(false)
      );

      if (!Defines.GAME_ORIGINAL) {
        screens.start.startImage.sprite = worlds[0].playIcon;
      }
      screens.start.start.onClick.subscribe(_ => {
        buttonEvent("Start");
        if (isPonyGame) {
          sc.changeScreen(ponyScreen);
        }
        else {
          if (!singleLevelPack) {
            sc.changeScreen(screens.worldSelect);
          }
          else {
            sc.changeScreen(screens.carSelect);
          }
        }
      });

      selectedWorld.subscribe(w => {
        background.sprite = w.binding.background;
      });

      CarSprites selectedCar = null;
      screens.carSelect.carClick.subscribe(car => {
        LORVARELGame.instance.analytics.Event("Car", "Selected", car.name);
        selectedCar = car;
        sc.changeScreen(screens.levelSelect);
      });

      Action<string> worldEvent = action =>
        LORVARELGame.instance.analytics.Event("World", action, selectedWorld.value.binding.prefix);

      // Clicks are ignored unless world select is the active screen. The clicked world becomes
      // selected even when it is locked, so the unlock screen refers to that world.
      screens.worldSelect.worldClick.subscribe(w => {
        if (sc.active.value != screens.worldSelect) return;

        selectedWorld.value = w;
        if (w.isUnlocked || w.isUnlockedTimed) {
          worldEvent("Selected");
          if (isPonyGame) {
            sc.changeScreen(screens.levelSelect);
          } else {
            sc.changeScreen(screens.carSelect);
          }
        }
        else {
          worldEvent("Selected Locked");
          // For a locked world, the unlock screen opens only if it has an active button; otherwise
          // a no-connection message is shown.
          if (screens.worldUnlock.hasActiveButtons()) {
            sc.changeScreen(screens.worldUnlock);
          }
          else {
            Dialog.createShortInfo("No connection to the Internet");
          }
        }
      });

      // Clicks while the parental gate is showing are ignored, so a second gate is not pushed.
      screens.worldUnlock.buyPack.onClick.subscribe(_ => {
        if (sc.active.value == screens.parentalGate) return;
        worldEvent("Buy World clicked");

        sc.changeScreen(screens.parentalGate.init(() => {
          // Free-worlds builds unlock the world instead of buying it.
          if (Defines.FREE_WORLDS) {
            selectedWorld.value.unlockTemporary();
            sc.changeScreen(screens.carSelect);
            return;
          }

          // Purchase item
          var sku = selectedWorld.value.binding.androidSKU;
          // With an empty SKU, nothing happens after the gate is passed.
          if (sku == String.Empty) return;
          purchaseItem(sku, productId => {
            worldEvent("Buy World success");
            // The SKU returned by the purchase, not the selected world, decides which world opens;
            // if no world has that SKU, nothing changes. Otherwise the flow returns to world
            // select first and then opens car select.
            var w = wModels.Where(w1 => w1.binding.androidSKU == productId).ToArray();
            if (w.Length > 0) {
              selectedWorld.value = w[0];
              sc.backTo(screens.worldSelect);
              sc.changeScreen(screens.carSelect);
            }
          }, () => {
            Dialog.createShortInfo("Purchase failed\nPlease try again later.");
            worldEvent("Buy World failed");
          });
        }));
      });

      // The buy-all buttons start hidden and are shown only after billing is reported as
      // supported.
      buyAllSetActive(false, false);
      if (!Defines.PREMIUM) {
        TLPIAB.billingSupported.onComplete(supported => {
          if (!supported) return;

          // Buy-all is offered only with more than two worlds, or in pony games. In non-pony
          // games, when each world after the first is unlocked, the buttons are treated as
          // purchased and hidden. The world-select button is never shown for pony games.
          if (worlds.Length > 2 || isPonyGame) {
            unlockedAll.subscribe(purchased => {
              if (isEveryWorldBought() && !isPonyGame) {
                purchased = true;
              }
              buyAllSetActive(!purchased, !purchased && !isPonyGame);
            });

            // A store-reported purchase of the all-packs SKU sets purchasedAll, which feeds
            // unlockedAll.
            TLPIAB.purchaseState(allPacksSku).subscribe(purchased => {
              if (purchased) purchasedAll.value = true;
            });

            TLPIAB.getPurchase(allPacksSku).details.subscribe(skuOpt =>
              skuOpt.each(sku => {
                screens.worldUnlock.allPrice.text = sku.Price;
                screens.noAds.allPrice.text = sku.Price;
              })
            );
          }
          screens.worldUnlock.buyPack.gameObject.SetActive(true);
        });
      }

      // The origin screen's name is captured before the gate replaces the active screen, so the
      // success and failure events report where the click came from.
      Action<Unit> buyAllClicked = _ => {
        if (sc.active.value == screens.parentalGate) return;
        var screenName = " " + sc.active.value.analyticsScreenName;
        worldEvent("Buy All clicked" + screenName);
        sc.changeScreen(screens.parentalGate.init(() => {
          purchaseItem(allPacksSku, sku => {
            worldEvent("Buy All success" + screenName);
            purchasedAll.value = true;
            sc.backTo(screens.worldSelect);
          }, () => {
            Dialog.createShortInfo("Purchase failed.\nPlease try again later.");
            worldEvent("Buy All failed" + screenName);
          });
        }));
      };
      screens.worldUnlock.buyAll.onClick.subscribe(buyAllClicked);
      screens.worldSelect.buyAll.onClick.subscribe(buyAllClicked);
      screens.noAds.buyAll.onClick.subscribe(buyAllClicked);
      if (isPonyGame) {
        ponyScreen.buyAll.onClick.subscribe(buyAllClicked);
        ponyScreen.onLockedItemClick.subscribe(a => {
          buttonEvent("Locked item");
          buyAllClicked(a);
        });
      }

      screens.worldUnlock.watchAds.onClick.subscribe(_ => {
        worldEvent("Watch Ad clicked");
      });

      // Length of a timed unlock in seconds, replaced by the remote value once configuration
      // completes. The handler below reads it when the ad finishes, so a late config still
      // applies; with no config value, a watched ad unlocks the world for 300 seconds.
      var unlockTime = 300f;
      LORVARELGame.instance.configuration.onComplete(cfg => {
        var a = cfg.underlying.optFloat("game.world-unlock-duration-seconds");
        a.each(f => {
          unlockTime = f;
        });
      });
      screens.worldUnlock.watchedIncentivized.subscribe(_ => {
        worldEvent("Watch Ad completed");
        selectedWorld.value.unlockTimed((double) unlockTime);
        sc.backTo(screens.worldSelect);
        sc.changeScreen(screens.carSelect);
      });

      // Shared by the level-click, restart, next and finish handlers; 0 means no level is known.
      var selectedLevel = 0;
      Action<string> levelEvent = s =>
        LORVARELGame.instance.analytics.Event("Level-v2", s, selectedWorld.value.getLevelLabel(selectedLevel));

      // Sends a Back level event when the change pair holds a PlayScreen in its first slot and the
      // level-finished screen in its second.
      sc.active.changes().subscribe(t => {
        if (t._1 is PlayScreen && t._2 is LevelFinishedScreenForwardwer) {
          levelEvent("Back");
        }
      });

      // loadLevel refuses to run unless the state is MENU, so repeated clicks during a load
      // neither start a second load nor send a second Started event.
      Action loadSelectedLevel = () => {
        if (loadLevel(selectedLevel, selectedWorld.value, getCarPhysics(), selectedCar)) {
          levelEvent("Started");
        }
      };
      // Locked levels are ignored. Advanced games show the info screen first, and its play button
      // loads the level.
      screens.levelSelect.levelClick.subscribe(level => {
        if (!selectedWorld.value.canPlayLevel(level)) return;

        selectedLevel = level;
        if (isAdvancedGame) {
          sc.changeScreen(advancedLevelInfoScreen.refresh(selectedLevel));
        } else {
          loadSelectedLevel();
        }
      });

      if (isAdvancedGame) {
        advancedLevelInfoScreen.playButton.uiClick().subscribe(_ => {
          loadSelectedLevel();
        });
      }

      screens.play.finished.subscribe(data => {
        var status = data.won ? "Won" : "Lost";
        levelEvent(status);

        var advancedRes = Option<AdvancedLevelResult>.None;
        if (data.won) {
          // A win with no known level, as in a test scene, takes the level number from the scene
          // name: the last whole-number word, so a scene named Forest 12 gives 12. With no number,
          // LastOrDefault yields 0 and no advanced result is computed.
          if (selectedLevel == 0) {
            selectedLevel = SceneManager.GetActiveScene().name.Split(' ').Select(s => {
              int n;
              if (Int32.TryParse(s, out n)) return n;
              return -1;
            }).LastOrDefault(n => n != -1);
          }

          // If we don't know the level name, don't show advanced result
          if (selectedLevel != 0) {
            advancedRes = selectedWorld.value.levelCompleted(selectedLevel, data);
          }
        }

        // If the world's unlock ran out during play, the player is sent to the unlock screen
        // instead of the results.
        if (!selectedWorld.value.isUnlocked && !selectedWorld.value.isUnlockedTimed) {
          levelEvent("Time Over");
          sc.backTo(screens.worldSelect);
          sc.changeScreen(screens.worldUnlock);
          Dialog.createShortInfo("Time over");
        }
        else {
          screens.levelFinished.refresh(data, advancedRes);
          sc.changeScreen(screens.levelFinished);
        }
      });

      screens.levelFinished.restartClick.subscribe(_ => {
        if (isLevelTestMode) {
          reloadTest();
        }
        else {
          buttonEvent("Restart level");
          loadSelectedLevel();
        }
      });
      screens.levelFinished.nextClick.subscribe(_ => {
        if (isLevelTestMode) {
          reloadTest();
        }
        else {
          buttonEvent("Next level");
          // Past the last level, next goes back instead of loading; otherwise the level number is
          // incremented and that level is loaded.
          if (selectedLevel >= WorldModel.LEVEL_COUNT) {
            sc.back();
          }
          else {
            selectedLevel++;
            loadSelectedLevel();
          }
        }
      });

      // adsOpt stays none until ads are ready, so until then screenChanged skips the banner,
      // interstitial and offerwall steps.
      LORVARELGame.instance.ads.onComplete(ads => {
        adsOpt = new Option<LORVARELAds>(ads);
        ads.offerwall.onComplete(owOpt => owOpt.each(ow => ow.fns.leftValue.each(offerwall.init)));
      });

      var alwaysRefreshBanner = false;
      
      // Default screen lists for the banner, the no-ads button and the offerwall; configuration
      // may replace each list.
      IList<string> showBannerScreens = new List<string>();
      showBannerScreens.Add(screens.play.baseScreenName);
      showBannerScreens.Add(screens.levelFinished.baseScreenName);
      showBannerScreens.Add(screens.carSelect.baseScreenName);

      IList<string> showNoAdsScreens = new List<string>();
      showNoAdsScreens.Add(screens.play.baseScreenName);
      showNoAdsScreens.Add(screens.levelFinished.baseScreenName);
      showNoAdsScreens.Add(screens.carSelect.baseScreenName);
      showNoAdsScreens.Add(screens.levelSelect.baseScreenName);

      IList<string> showOfferwallScreens = new List<string>();
      showOfferwallScreens.Add(screens.start.baseScreenName);
      showOfferwallScreens.Add(screens.levelFinished.baseScreenName);

      IRxRef<bool> canShowNoAds = RxRef.a(false);
      noAds.gameObject.SetActive(false);
      // The always-refresh-banner flag, the day-unlocks flag and the three lists come from
      // configuration. A list entry that matches no screen name is only logged, and the list is
      // still used.
      LORVARELGame.instance.configuration.onComplete(cfg => {
        alwaysRefreshBanner = cfg.underlying.optBool("game.always-refresh-banner").getOrElse(false);
        if (cfg.underlying.optBool("game.day-unlocks").getOrElse(false)) {
          doDayUnlocks();
        }

        Func<string, Option<IList<string>>> parseListFromCfg = path => {
          var o = cfg.underlying.optStringList(path);
          o.each(list => {
            foreach (var nameFromJson in list) {
              if (screens.allScreens.All(s => s.baseScreenName != nameFromJson)) {
                Log.error("Screen name not found: " + nameFromJson + " from " + path);
              }
            }
          });
          return o;
        };

        var listOpt = parseListFromCfg("game.show-banner-screens");
        listOpt.each(l => {
          showBannerScreens = l;
        });
        
        listOpt = parseListFromCfg("game.show-no-ads-screens");
        listOpt.each(l => {
          showNoAdsScreens = l;
        });

        listOpt = parseListFromCfg("game.show-offerwall-screens");
        listOpt.each(l => {
          showOfferwallScreens = l;
        });
        
        // The no-ads button shows only when no-ads has not been bought, the current screen allows
        // it, and billing is known to be supported; an unknown billing result counts as false.
        cfg.iapData.noAdsPurchased
          .zip(canShowNoAds, TLPIAB.billingSupported.toRxVal())
          .subscribe(t => noAds.gameObject.SetActive(
            !t._1 && t._2 && t._3.getOrElse(false)
          ));

        TLPIAB.getPurchase(cfg.iapData.noAdsSku).details.subscribe(skuOpt =>
          skuOpt.each(sku => screens.noAds.adsPrice.text = sku.Price)
        );
      });

      var defaultCullingMask = screens.play.camera.cullingMask;
      var bannerIsShowing = false;
      // Runs on each screen change, and once more after configuration and ads are both ready.
      Action<Screen> screenChanged = s => {
        if (s is StartScreen) {
          selectedWorld.value = wModels[0];
        }
        
        adsOpt.each(ads => {
          var doShowBanner = isScreenNameInList(s, showBannerScreens);
          if (!doShowBanner) {
            ads.hideBanner();
            bannerIsShowing = false;
          }
          else {
            // A banner that is already showing is shown again only when always-refresh is on.
            // bannerIsShowing takes showBanner's result, so a failed show is retried on the next
            // change.
            if (!bannerIsShowing || alwaysRefreshBanner)
              bannerIsShowing = ads.showBanner();
          }

          if (s is LevelFinishedScreenForwardwer) {
            ads.showInterstitial();
          }

          var showOfferwallButton = isScreenNameInList(s, showOfferwallScreens);
          ads
            .offerwall.value.flatMap(a => a)
            .each(ow => {
              // The offerwall is either a button in this scene or one handled by the SDK. The
              // first is toggled as a GameObject; the second is enabled or disabled through the
              // SDK.
              ow.fns.voidFold(
                _ => offerwall.gameObject.SetActive(showOfferwallButton),
                sdk => sdk.setEnabled(showOfferwallButton)
              );
            });
        });

        if (s is LevelFinishedScreenForwardwer) {
          rateUs.show(startClosed: false);
        }
        else {
          rateUs.hide();
        }

        var doShowNoAds = isScreenNameInList(s, showNoAdsScreens);
        var ads_suicided = adsOpt.map(ads => ads.suicided).getOrElse(false);
        // The no-ads corner button is hidden while the parental gate is showing and after ads have
        // been switched off.
        canShowNoAds.value = doShowNoAds && !ads_suicided && sc.active.value != screens.parentalGate;
        settings.gameObject.SetActive(s is StartScreen);

        menuTerrain.gameObject.SetActive(s.useBackground);
        // Screens with the background reset the play camera's position and swap its culling mask;
        // the other screens restore the mask captured before any change.
        if (s.useBackground) {
          screens.play.camera.transform.position = new Vector3(0, 0, -20);
        }
        screens.play.camera.cullingMask = s.useBackground ? 1024 : defaultCullingMask;
        // Leaving the play screen returns loadState to MENU, which allows the next load.
        if (!(s is PlayScreen)) loadState = LoadState.MENU;
      };

      selectedWorld.subscribe(w => {
        menuTerrain.TerrainMaterial = w.binding.terrain;
      });

      noAds.onClick.subscribe(_ => {
        if (sc.active.value == screens.parentalGate) return;
        buttonEvent("No-ads-corner");
        // When buy-all is on offer, the no-ads screen shows both choices; otherwise no-ads is
        // bought directly. buyAllGetActive reads the unlock screen's button, which buyAllSetActive
        // switches together with the no-ads screen's button.
        if (buyAllGetActive()) {
          sc.changeScreen(screens.noAds);
        }
        else {
          buyNoAds();
        }
      });
      screens.noAds.buyAds.onClick.subscribe(_ => {
        buttonEvent("No-ads-buy");
        sc.back();
        buyNoAds();
      });

      settings.onClick.subscribe(_ => {
        buttonEvent("Settings");
        sc.changeScreen(screens.settings);
      });

      // The world's own music takes precedence, then the game default; with neither, the current
      // clip is kept.
      selectedWorld.subscribe(w => {
        if (w.binding.levelPackBackgroundAudio) {
          backgroundAudio.clip = w.binding.levelPackBackgroundAudio;
          backgroundAudio.volume = w.binding.levelPackBackgroundAudioVolume;
        }
        else if (gameData.backgroundAudio) {
          backgroundAudio.clip = gameData.backgroundAudio;
          backgroundAudio.volume = gameData.backgrounAudioVolume;
        }
      });
      
      Settings.musicEnabled.subscribe(on => {
        if (on) {
          backgroundAudio.Play();
        }
        else {
          backgroundAudio.Stop();
        }  
      });
      
      screens.settings.redeemCode.onClick.subscribe(_ => {
        buttonEvent("Batch redeem");
        if (batch == null) {
          Log.error("Batch not initialized");
        }
        else batch.Unlock.RedeemCode(screens.settings.redeemField.text);
      });

      screens.settings.restorePurchases.onClick.subscribe(_ => {
        buttonEvent("Restore purchases");
        TLPIAB.restorePurchases();
      });

      screens.settings.close.onClick.subscribe(_ => sc.back());

      sc.active.subscribe(screenChanged);

      // Re-applies the current screen once both are ready, because adsOpt and the configured lists
      // are only filled in then.
      LORVARELGame.instance.configuration
        .zip(LORVARELGame.instance.ads)
        .onComplete(_ => screenChanged(sc.active.value));
     
      if (!isLevelTestMode) {
        StartCoroutine(startRoutine());
      }
      StartCoroutine(tickRoutine());

      if (onLoad != null) {
        onLoad();
        onLoad = null;
      }
    }

    /// <summary>
    /// Test-purchase builds report success at once with the requested SKU. Otherwise onSuccess
    /// receives the SKU of the completed purchase, and onFailure runs when the purchase yields
    /// none.
    /// </summary>
    public void purchaseItem(string sku, Action<string> onSuccess, Action onFailure) {
      var testPurchases = Defines.TEST_PURCHASES;
      if (testPurchases) onSuccess(sku);
      else
        TLPIAB.purchased(TLPIAB.purchaseProduct(sku))
          .onComplete(opt => opt.voidFold(onFailure, gp => onSuccess(gp.Sku)));
    }

    /// <summary>
    /// The parental gate comes before the no-ads purchase, and screenName tags where the purchase
    /// was started.
    /// </summary>
    private void buyNoAds() {
      sc.changeScreen(screens.parentalGate.init(() => {
        LORVARELGame.instance.purchaseNoAds(screenName());
      }));
    }

    /// <summary>
    /// The first flag drives the buttons on the unlock and no-ads screens; the second drives the
    /// world-select button.
    /// </summary>
    private void buyAllSetActive(bool active, bool worldSelectActive) {
      screens.worldUnlock.buyAll.gameObject.SetActive(active);
      screens.worldSelect.buyAll.gameObject.SetActive(worldSelectActive);
      screens.noAds.buyAll.gameObject.SetActive(active);
    }
    private bool buyAllGetActive() {
      return screens.worldUnlock.buyAll.gameObject.activeSelf;
    }

    /// <summary>
    /// Starts at index 1, so the first world is not checked; with a single world this returns true.
    /// </summary>
    private bool isEveryWorldBought() {
      for (var i = 1; i < wModels.Length; i++)
        if (!wModels[i].isUnlocked)
          return false;
      return true;
    }

    /// <summary>
    /// Compares baseScreenName without regard to case, so configured names may differ in case.
    /// </summary>
    private bool isScreenNameInList(Screen s, IList<string> list) {
      var name = s.baseScreenName;
      return list.Any(t => String.Equals(t, name, StringComparison.OrdinalIgnoreCase));
    }

    private DataForGameType getGameData() {
      return gameData;
    }

    /// <summary>
    /// Matches each offer resource to a world by prefix after underscores become spaces, so the
    /// reference Ice_Land matches the prefix ice land; unknown references are skipped. The quantity
    /// then chooses the kind of unlock, and 777 unlocks the world permanently. Exceptions are
    /// caught and logged so they do not escape this method. Features are redeemed after the
    /// resources.
    /// </summary>
    private void batchRedeem(Batch.Offer offer) {
        try {
            if (Log.isDebug) Log.rdebug("[Batch] redeem offer: " + offer.Reference);
            foreach (var res in offer.Resources) {
                // Redeeming sku's
                WorldModel world = null;
                var key = res.Reference.Replace('_', ' ');
                foreach (var worldModel in wModels) {
                    if (String.Equals(worldModel.binding.prefix, key, StringComparison.OrdinalIgnoreCase)) {
                        world = worldModel;
                        break;
                    }
                }
                if (world == null) {
                    if (Log.isDebug) Log.rdebug("[Batch] Unknown resource: " + key);
                    continue;
                }
                var qty = res.Quantity;
                // Parsing date
                var qtyS = qty.ToString();
                var time = DateTime.Now;
                // Quantities whose digits start with 100 add the remaining digits as hours, so
                // 10024 unlocks for 24 hours from now. If no digits follow the prefix, Parse
                // throws and the catch logs it.
                if (qtyS.StartsWith("100")) {
                    // Number of hours to play
                    var hours = Int32.Parse(qtyS.Substring(3));
                    time = time.AddHours(hours);
                } else if (qty >= 1000000000) {
                    // "Real" date
                    var min = qty % 100;
                    qty /= 100;
                    var hour = qty % 100;
                    qty /= 100;
                    var day = qty % 100;
                    qty /= 100;
                    var month = qty;
                    time = new DateTime(month, day, hour, min, 0, 0);
                } else if (qty == 777) {
                    // PERMANENT LOCK OPEN
                    world.unlockPermanently();
                    if (Log.isDebug) Log.rdebug("[Batch] unlocked world " + world.binding.name + " PERMANENTLY");
                } else {
                    // Date is wrongly formatted
                    Log.error($"[Batch] wrong date format: '{qtyS}'");
                }
                if (qty != -1) {
                    // Unlocking
                    if (Log.isDebug) Log.rdebug("[Batch] unlocked world " + world.binding.name + " for " + time);
                    world.unlockTimed(time);
                }
            }
            batchRedeemFeatures(offer.Features);
        } catch (Exception e) {
            Log.error("[Batch] redeem error: ");
            Log.error(e);
        }
    }

    private void doDayUnlocks() {
      var now = DateTime.Now;
      var dayOfYear = now.DayOfYear;
      // Rotates by day of year: on day 45 with 4 worlds, 45 % 4 = 1 picks the second world.
      var worldId = dayOfYear % wModels.Length;
      var wm = wModels[worldId];
      // Seconds left until midnight: 60 - s + (59 - m) * 60 + (23 - h) * 3600 equals 86400 minus
      // the seconds elapsed today. At 22:30:15 that is 45 + 1740 + 3600 = 5385.
      var seconds = 60 - now.Second;
      seconds += (59 - now.Minute) * 60;
      seconds += (23 - now.Hour) * 60 * 60;
      wm.unlockTimed((double) seconds);
    }

    /// <summary>
    /// Ticks the active screen once per second for as long as the coroutine runs.
    /// </summary>
    private IEnumerator tickRoutine() {
      var wait = new WaitForSeconds(1);
      while (true) {
        tick();
        yield return wait;
      }
      // ReSharper disable once IteratorNeverReturns
    }

    private void tick() {
      sc.active.value.tick();
    }

    /// <summary>
    /// Shows the start screen only after three frames have passed.
    /// </summary>
    private IEnumerator startRoutine() {
      yield return null;
      yield return null;
      yield return null;
      sc.changeScreen(screens.start);
    }

    private string screenName() {
      if (sc.active.value is PlayScreen) {
        return "level";
      }
      else if (sc.active.value is LevelFinishedScreenForwardwer) {
        return "lose-win";
      }
      else {
        return "menu";
      }
    }

    /// <summary>
    /// Returns false with no side effects when the state is not MENU. Otherwise it records the
    /// level start, sets gravity from the world, shows the loading overlay, and sets Level.onLoad
    /// before LoadScene so the loaded level can call afterLevelLoad.
    /// </summary>
    private bool loadLevel(int level, WorldModel world, BaseCar car, CarSprites carSprites) {
      if (loadState != LoadState.MENU) {
        if (Log.isInfo) Log.info($"Load level called in wrong state: {loadState}");
        return false;
      }
      loadState = LoadState.LOADING;
      world.levelStarted(level);
      Physics2D.gravity = new Vector2(0, world.binding.gravity);
      screens.loading.gameObject.SetActive(true);
      Level.onLoad = () => {
        loadState = LoadState.PLAYING;
        afterLevelLoad(world.getLevelLabel(level), world, car, carSprites);
      };
      SceneManager.LoadScene(world.getLevelLabel(level));
      return true;
    }

    /// <summary>
    /// Hides the loading overlay, enters the play screen with the chosen car, and then runs the
    /// world's load callbacks.
    /// </summary>
    private void afterLevelLoad(string label, WorldModel world, BaseCar car, CarSprites carSprites) {
      screens.loading.gameObject.SetActive(false);
      screens.play.gameObject.SetActive(true);
      sc.changeScreen(screens.play.init(
        car, carSprites, world.binding, label
      ));
      foreach (var c in world.onLoadCallbacks) {
        c.run();
      }
    }

    /// <summary>
    /// Sets up play in the scene already open, using the first world and its first car with a fresh
    /// unlocked model, and records the scene name for reloadTest.
    /// </summary>
    public void testMode() {
      var firstWorld = getGameData().worlds[0];
      Physics2D.gravity = new Vector2(0, firstWorld.gravity);
      testLevelName = Application.loadedLevelName;

      selectedWorld.value = new WorldModel(firstWorld);
      selectedWorld.value.unlockTemporary();

      afterLevelLoad("Testing", selectedWorld.value, getCarPhysics(), firstWorld.cars[0]);
    }

    /// <summary>
    /// The world's custom car overrides the default car.
    /// </summary>
    private BaseCar getCarPhysics() {
      var customCar = selectedWorld.value.binding.customCar;
      return customCar ?? car;
    }

    /// <summary>
    /// Setting testMode as Level.onLoad repeats the test setup after the scene reloads.
    /// </summary>
    private void reloadTest() {
      Level.onLoad = testMode;
      SceneManager.LoadScene(testLevelName);
    }

    public static void buttonEvent(string buttonName) {
      LORVARELGame.instance.analytics.Event("Button", "Click", buttonName);
    }
  }
}
