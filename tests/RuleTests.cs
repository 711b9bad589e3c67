// The rules and error paths that the jobs rest on, beyond what the job tests already take.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Checks how the date spinners wrap and clamp the day. Also checks that a missing back camera or
/// an unusable gallery pick leaves the screen empty without an exception.
/// </summary>
public class RuleTests : AppTest
{
    [Fact]
    public void Spinners_wrap_at_both_ends_and_the_day_list_follows_month_and_leap_year()
    {
        Launch();
        Do("tap CameraButton", "frame");
        int year = DateTime.Today.Year;

        // The year spinner runs from this year to ten years on, so one step down from this year
        // wraps to year + 10.
        Do("tap DownButton 3");
        Assert.Equal((year + 10).ToString(), Texts("Year")[0]);
        Do("tap UpButton 3");
        Assert.Equal(year.ToString(), Texts("Year")[0]);
        // Moves to the first leap year in range and then to January, so the month and the 31st can
        // be wrapped both ways.
        int leap = Enumerable.Range(0, 11).First(i => DateTime.IsLeapYear(year + i));
        for (int i = 0; i < leap; i++) Do("tap UpButton 3");
        for (int i = 0; i < 12 && Texts("Month")[0] != "Jan"; i++) Do("tap UpButton 2");
        Do("tap DownButton 2");
        Assert.Equal("Dec", Texts("Month")[0]);
        Do("tap UpButton 2", "frame");
        for (int i = 0; i < 31 && Texts("Day")[0] != "31"; i++) Do("tap UpButton");
        Do("tap UpButton");
        Assert.Equal("1", Texts("Day")[0]);
        Do("tap DownButton");
        Assert.Equal(new[] { "31", "Jan", (year + leap).ToString() }, Texts("SavePanel"));

        // Stepping to February clamps 31 to 29 in the leap year. The next step goes to a year that
        // is not leap, which gives 28. The frame after each step lets the day list rebuild.
        Do("tap UpButton 2", "frame");
        Assert.Equal("29", Texts("Day")[0]);
        Do("tap UpButton 3", "frame");
        Assert.Equal("28", Texts("Day")[0]);
    }

    [Theory]
    [InlineData(false, "No camera detected")]
    [InlineData(true, "This device does not have back camera")]
    public void Camera_without_a_back_camera_says_so_and_shows_nothing(bool frontCamera, string message)
    {
        WebCamTexture.devices = frontCamera ? new[] { new WebCamDevice { name = "Front camera", isFrontFacing = true } } : new WebCamDevice[0];
        Launch();
        // Console output is captured so the message can be read, and it is restored in finally
        // even if a step throws.
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Do("tap CameraButton", "tap FreezeButton", "frame");
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains(message, output.ToString());
        Assert.DoesNotContain("Exception", output.ToString());
        Assert.Null(Find("Background").GetComponent<RawImage>().texture);
    }

    [Fact]
    public void Gallery_shows_nothing_when_the_picker_is_cancelled_or_the_file_is_no_image()
    {
        string notImage = Path.Combine(dir, "notes.png");
        File.WriteAllText(notImage, "no image");
        Launch();

        // A cancelled picker and a text file named .png must both leave no sprite while the save
        // screen stays open. Home returns to the menu between rounds.
        foreach (string answer in new[] { "pick", "pick " + notImage })
        {
            Do("tap GalleryButton", answer);
            Assert.Null(Find("Background").GetComponent<Image>().sprite);
            Assert.NotNull(Find("SaveButton"));
            Do("tap HomeButton", "frame");
        }
    }
}
