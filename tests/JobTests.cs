// One test a job of ../shared/JOBS.md, each from the start on the user's input.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the app from a fresh temporary folder through taps, picks, dialog choices and frames. It
/// then checks the active scene, the listed texts, the photo files on disk and the pending
/// reminders. Most tests launch a second time to show that the change was stored in the save and
/// not only shown. Seeding names photos in call order, wallet first and then bin, so the photo
/// names in assertions map back to the seeded day offsets.
/// </summary>
public class JobTests : AppTest
{
    [Fact]
    public void Launch_purges_wallet_vouchers_expired_over_3_days_and_bin_ones_over_7()
    {
        // Wallet photo0 to photo2 expire in -4, -3 and 5 days, and bin photo3 and photo4 in -8 and
        // -7. Each limit is therefore checked one day on either side: three days past stays in the
        // wallet and four is purged, while seven stays in the bin and eight is purged.
        Seed(new[] { -4, -3, 5 }, new[] { -8, -7 });
        Launch();

        Assert.Equal("menu", SceneManager.activeScene);
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        Assert.False(File.Exists(Photo("photo0")));
        Assert.True(File.Exists(Photo("photo1")));
        Assert.False(File.Exists(Photo("photo3")));
        Assert.True(File.Exists(Photo("photo4")));
        // Relaunching reloads the save, so the lists below show that the purge was stored and not
        // only that the files were deleted.
        Launch();
        Assert.Equal(new[] { "photo1", "photo2" }, LoadSaveGame.loadedData.SavedList.Select(e => e.FilePath));
        Assert.Equal(new[] { "photo4" }, LoadSaveGame.loadedData.BinList.Select(e => e.FilePath));
    }

    [Fact]
    public void Wallet_lists_vouchers_in_expiry_order_under_one_divider_a_group()
    {
        // The offsets are shuffled and sit on both sides of every group edge (below 0, 0 to 6, 7
        // to 30, 31 to 180, 181 to 365, 366 and up), so one list checks both the sort order and
        // the group of each edge day.
        Seed(new[] { 366, 0, 181, -1, 30, 365, 7, 180, 6, 31 });
        Launch();

        Assert.Equal(new[] {
            "Oops.. Expired (auto-delete after 3 days)", Exp(-1),
            "Use them now!", Exp(0), Exp(6),
            "What are you waiting for?", Exp(7), Exp(30),
            "Start planning to use them", Exp(31), Exp(180),
            "Use them when have chance", Exp(181), Exp(365),
            "Long way to go", Exp(366) }, Texts());
        Assert.NotNull(Find("Photo").GetComponent<Image>().sprite);
    }

    [Fact]
    public void Wallet_and_bin_buttons_switch_the_list_and_move_the_select_line()
    {
        Seed(new[] { 10 }, new[] { -2 });
        Launch();
        GameObject voucher = Find("Voucher");
        Texture2D photo = Find("Photo").GetComponent<Image>().sprite.texture;

        Do("tap BinButton");
        // The bin header names its own seven-day limit, and a voucher two days past still shows
        // here.
        Assert.Equal(new[] { "Oops.. Expired (auto-delete after 7 days)", Exp(-2) }, Texts());
        Assert.Equal(Find("BinButton").transform.position, Find("SelectLine").transform.position);
        Do("tap WalletButton");
        Assert.Equal(new[] { "What are you waiting for?", Exp(10) }, Texts());
        Assert.Equal(Find("WalletButton").transform.position, Find("SelectLine").transform.position);
        Assert.NotEqual(Find("WalletButton").transform.position, Find("BinButton").transform.position);
        // Switching back must give the same Voucher object as before, and the texture taken from
        // the first list must then compare equal to null.
        Assert.Same(voucher, Find("Voucher"));
        Assert.True(photo == null);
    }

    [Fact]
    public void Delete_button_in_the_wallet_moves_the_voucher_to_the_bin_once_confirmed()
    {
        Seed(new[] { 10, 20 });
        Launch();

        Do("tap DeleteButton", "choose Cancel");
        Assert.Equal(2, Texts().Count(t => t.StartsWith("Exp")));
        // In ascending order the top voucher is the one due in 10 days, so that is the one moved
        // and only Exp(20) stays.
        Do("tap DeleteButton", "choose Move to Bin");
        Assert.Equal(new[] { "What are you waiting for?", Exp(20) }, Texts());
        Launch();
        Do("tap BinButton");
        // A voucher in the bin that has not expired gets the same header it would have in the
        // wallet.
        Assert.Equal(new[] { "What are you waiting for?", Exp(10) }, Texts());
    }

    [Fact]
    public void Restore_moves_a_bin_voucher_back_to_the_wallet_with_its_photo()
    {
        Seed(new int[0], new[] { 10 });
        Launch();

        Do("tap BinButton", "tap RestoreButton", "choose Move to Wallet");
        Assert.Empty(Texts());
        Do("tap WalletButton");
        Assert.Equal(new[] { "What are you waiting for?", Exp(10) }, Texts());
        Assert.True(File.Exists(Photo("photo0")));
    }

    [Fact]
    public void Delete_in_the_bin_removes_the_voucher_and_its_photo()
    {
        Seed(new int[0], new[] { 10 });
        Launch();

        // Unlike the wallet's delete, this removes the photo file at once and the entry from the
        // stored bin.
        Do("tap BinButton", "tap DeleteButton", "choose Delete");
        Assert.Empty(Texts());
        Assert.False(File.Exists(Photo("photo0")));
        Launch();
        Assert.Empty(LoadSaveGame.loadedData.BinList);
    }

    [Fact]
    public void Camera_shows_freezes_and_saves_a_voucher_with_the_date_chosen()
    {
        Launch();
        // UpButton 3 steps the year spinner, so the chosen date becomes today one year on.
        Do("tap CameraButton", "tap UpButton 3");
        var camera = (WebCamTexture)Find("Background").GetComponent<RawImage>().texture;
        DateTime today = DateTime.Today;
        Do("tap FreezeButton", "frame");
        Assert.False(camera.isPlaying);
        Do("tap FreezeButton", "frame");
        Assert.True(camera.isPlaying);
        Assert.Equal(new[] { today.Day.ToString(), today.ToString("MMM"), (today.Year + 1).ToString() }, Texts("SavePanel"));

        Do("tap SaveButton", "frame 3");
        Assert.Equal("menu", SceneManager.activeScene);
        // The day is capped at the month's length, so on 29 Feb of a leap year the expected date
        // is 28 Feb of the next year.
        DateTime expiry = new DateTime(today.Year + 1, today.Month, Math.Min(today.Day, DateTime.DaysInMonth(today.Year + 1, today.Month)));
        Assert.Contains("Exp: " + expiry.ToString("dd-MMM-yy"), Texts());
        string photo = Assert.Single(Directory.GetFiles(dir, "*.jpg"));
        // The name is year, month and day without zero padding, then four digits; 7 Mar 2025 gives
        // 202537 followed by four digits.
        Assert.Matches("^" + expiry.Year + expiry.Month + expiry.Day + "[0-9]{4}.jpg$", Path.GetFileName(photo));
        Launch();
        Assert.Contains("Exp: " + expiry.ToString("dd-MMM-yy"), Texts());
    }

    [Fact]
    public void Gallery_shows_the_picked_picture_at_most_512_and_saves_a_voucher()
    {
        string picture = Path.Combine(dir, "picture.png");
        // These are JPG bytes under a .png name, so the single .jpg counted later is the saved
        // voucher photo.
        File.WriteAllBytes(picture, new Texture2D(1600, 800).EncodeToJPG());
        Launch();

        Do("tap GalleryButton", "pick " + picture);
        Sprite sprite = Find("Background").GetComponent<Image>().sprite;
        // The longer side is capped at 512 and the ratio is kept, so 1600 by 800 becomes 512 by
        // 256.
        Assert.Equal((512f, 256f), (sprite.rect.width, sprite.rect.height));
        Do("tap SaveButton", "frame 2");
        Assert.Equal(new[] { "Use them now!", Exp(0) }, Texts());
        Assert.Single(Directory.GetFiles(dir, "*.jpg"));
    }

    [Fact]
    public void Menu_schedules_reminders_from_the_advance_window_through_expiry()
    {
        Seed(new[] { 10, 10, 2, -1, 400 });
        Launch();

        // The defaults are a 7-day window, daily, at 9:00. The voucher due in 2 days covers days 0
        // to 2, and the two due in 10 cover days 3 to 10 with one reminder a day between them. The
        // expired voucher and the one due in 400 days add none, and times already past today are
        // dropped.
        var expected = Enumerable.Range(0, 11).Select(d => DateTime.Today.AddDays(d).AddHours(9)).Where(d => d > DateTime.Now);
        Assert.Equal(expected, LocalNotification.pending.Keys.Select(Due).OrderBy(d => d));
        Assert.Equal(Enumerable.Range(1, LocalNotification.pending.Count), LocalNotification.pending.Keys);
    }

    [Fact]
    public void Settings_show_the_current_values_store_new_ones_and_reschedule()
    {
        Seed(new[] { 2, 10 });
        Launch();

        Do("tap SettingsButton");
        Assert.True(IsOn("advanceToggle7") && IsOn("intervalToggle1") && IsOn("timeToggle9"));
        Do("tap advanceToggle3", "tap intervalToggle2", "tap timeToggle18", "tap ApplyButton");
        Assert.Null(Find("SettingsPanel"));
        // Stepping starts at the later of the window start and today. The voucher due in 2 opens
        // at day -1, giving reminders on days 0 and 2. The one due in 10 opens at day 7, giving 7
        // and 9, because 11 is past its expiry.
        DateTime[] expected = new[] { 0, 2, 7, 9 }.Select(d => DateTime.Today.AddDays(d).AddHours(18)).Where(d => d > DateTime.Now).ToArray();
        // Nothing is sorted here, so the reminder ids must also follow this order.
        Assert.Equal(expected, LocalNotification.pending.Keys.Select(Due));
        Launch();
        Do("tap SettingsButton");
        Assert.True(IsOn("advanceToggle3") && IsOn("intervalToggle2") && IsOn("timeToggle18"));
        Assert.False(IsOn("advanceToggle7") || IsOn("intervalToggle1") || IsOn("timeToggle9"));
    }

    [Fact]
    public void Back_key_asks_to_exit_and_only_quit_ends_the_app()
    {
        Launch();

        // Dismissing the dialog and choosing Cancel both leave the app running.
        Do("back", "dismiss", "back", "choose Cancel");
        Assert.False(Application.quitRequested);
        Do("back", "choose Quit");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void Home_button_returns_to_the_menu_from_camera_and_gallery()
    {
        Launch();

        Do("tap CameraButton", "tap HomeButton", "frame");
        Assert.Equal("menu", SceneManager.activeScene);
        // A bare pick is a cancelled picker, which leaves the gallery screen open for HomeButton
        // to close.
        Do("tap GalleryButton", "pick", "tap HomeButton", "frame");
        Assert.Equal("menu", SceneManager.activeScene);
        Assert.NotNull(Find("CameraButton"));
    }
}
