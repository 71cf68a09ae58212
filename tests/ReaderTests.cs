/*
 * Tests for finding and ejecting the reader drive, for drive-arrival events and for the job
 * scheduler. Each test runs in a new temporary working directory, where folders named like "E:"
 * act as drives. The constructor switches to that directory and Dispose restores the old one.
 * MakeDrive writes the label and serial file each drive is read from, and the scheduler test
 * counts job runs through a static field.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dolinay;
using Quartz;
using Quartz.Impl;
using Wordcycler;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The reader drives (stand-in drives are folders like "E:" in the working directory), drive
    /// detection and the Quartz 1.x stand-in.
    /// </summary>
    public class ReaderTests : IDisposable
    {
        /// <summary>
        /// The field initializer runs before the constructor body, so this holds the directory as
        /// it was before the switch.
        /// </summary>
        readonly string _oldDir = Environment.CurrentDirectory;

        public ReaderTests()
        {
            Environment.CurrentDirectory = StubServer.TempDir();
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = _oldDir;
        }

        /// <summary>
        /// The first line of volume.txt is the volume label and the second is the serial number, as
        /// the listing asserted below shows.
        /// </summary>
        static void MakeDrive(string letter, string label, string serial)
        {
            Directory.CreateDirectory(letter + ":/documents");
            File.WriteAllLines(letter + ":/volume.txt", new[] { label, serial });
        }

        [Fact]
        public void FindsAndEjectsTheReaderBySerialNumber()
        {
            MakeDrive("E", "USB Stick", "1111");
            MakeDrive("F", "Kindle", "2222");
            var reader = new ReaderManager("2222", "documents");

            Assert.Equal(new[] { "E USB Stick 1111", "F Kindle 2222" }, reader.GetRemovableDrives()
                .Select(x => x.DriveLetter + " " + x.VolumeLabel + " " + x.SerialNumber).OrderBy(x => x));
            Assert.Equal("F:" + Path.DirectorySeparatorChar + "documents", reader.GetReaderLocation());
            // A serial that matches no drive, or a null serial, yields no location.
            Assert.Null(new ReaderManager("3333", "documents").GetReaderLocation());
            Assert.Null(new ReaderManager(null, "documents").GetReaderLocation());

            // Ejecting renames F: to a folder starting "F: ejected ", so the drive leaves the
            // listing and a second eject finds nothing and returns false.
            Assert.True(reader.EjectReader());
            Assert.Null(reader.GetReaderLocation());
            Assert.Equal(new[] { 'E' }, reader.GetRemovableDrives().Select(x => x.DriveLetter));
            Assert.False(reader.EjectReader());
            Assert.Single(Directory.GetDirectories(".", "F: ejected *"));
        }

        [Fact]
        public void RaisesDeviceArrivedForEachNewDrive()
        {
            MakeDrive("E", "USB Stick", "1111");
            var detector = new DriveDetector();
            string arrived = "";
            // E: already exists when the detector is built, so only G: should be reported.
            detector.DeviceArrived += (s, e) => arrived += e.Drive + ";";
            MakeDrive("G", "Kindle", "2222");

            var clock = Stopwatch.StartNew();
            // The detector polls on a Windows Forms timer, which ticks only while messages are
            // pumped, so this loop calls DoEvents for up to 5 s.
            while (arrived == "" && clock.ElapsedMilliseconds < 5000)
            {
                Application.DoEvents();
            }
            Assert.Equal("G:\\;", arrived);
        }

        /// <summary>
        /// Quartz builds a new job instance from its type for each run, so only a static field
        /// keeps the count across runs.
        /// </summary>
        static int _runs;

        private class CountingJob : IJob
        {
            public CountingJob()
            {
            }

            public void Execute(JobExecutionContext context)
            {
                _runs++;
            }
        }

        [Fact]
        public void RunsAJobAtItsStartTimeUntilUnscheduled()
        {
            IScheduler scheduler = new StdSchedulerFactory().GetScheduler();
            scheduler.Start();
            // With a one-minute interval and a start 2 s ahead, the count is still 0 at the first
            // assert, one run falls inside the 5 s wait, and no second run comes before the
            // unschedule.
            Trigger trigger = TriggerUtils.MakeMinutelyTrigger(1);
            trigger.Name = "countTrigger";
            trigger.StartTimeUtc = DateTime.UtcNow.AddSeconds(2);
            scheduler.ScheduleJob(new JobDetail("countjob", null, typeof(CountingJob)), trigger);
            Assert.Equal(0, _runs);

            var clock = Stopwatch.StartNew();
            while (_runs == 0 && clock.ElapsedMilliseconds < 5000)
            {
                System.Threading.Thread.Sleep(50);
            }
            Assert.Equal(1, _runs);
            Assert.True(scheduler.UnscheduleJob("countTrigger", null));
            // The trigger is already gone, so a second unschedule returns false.
            Assert.False(scheduler.UnscheduleJob("countTrigger", null));

            // The job went with its only trigger, so the same job name can be scheduled again.
            trigger.StartTimeUtc = DateTime.UtcNow.AddMinutes(5);
            scheduler.ScheduleJob(new JobDetail("countjob", null, typeof(CountingJob)), trigger);
            Assert.True(scheduler.UnscheduleJob("countTrigger", null));
        }
    }
}
