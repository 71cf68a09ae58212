extern alias QuartzNet;
using System;
using System.Threading.Tasks;
using QuartzNet::Quartz;
using Q = QuartzNet::Quartz;

namespace Quartz
{
    /// <summary>
    /// Stand-in for the Quartz.NET 1.x API that MainInterface uses; the scheduling is handed on
    /// to Quartz 3.
    /// </summary>
    public interface IJob
    {
        /// <summary>
        /// Runs the job
        /// </summary>
        void Execute(JobExecutionContext context);
    }

    /// <summary>
    /// Context handed to a running job
    /// </summary>
    public class JobExecutionContext
    {
    }

    /// <summary>
    /// A job: its name, group and the IJob class to run
    /// </summary>
    public class JobDetail
    {
        /// <summary>
        /// Describes a job
        /// </summary>
        public JobDetail(string name, string group, Type jobType)
        {
            Name = name;
            Group = group;
            JobType = jobType;
        }

        internal string Name;
        internal string Group;
        internal Type JobType;
    }

    /// <summary>
    /// A trigger that fires from its start time on, at a fixed interval
    /// </summary>
    public class Trigger
    {
        /// <summary>
        /// Trigger name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// First fire time
        /// </summary>
        public DateTime StartTimeUtc { get; set; }

        internal TimeSpan Interval;
    }

    /// <summary>
    /// Trigger factory
    /// </summary>
    public static class TriggerUtils
    {
        /// <summary>
        /// A trigger firing now and then every given number of hours
        /// </summary>
        public static Trigger MakeHourlyTrigger(int intervalInHours)
        {
            return new Trigger { StartTimeUtc = DateTime.UtcNow, Interval = TimeSpan.FromHours(intervalInHours) };
        }

        /// <summary>
        /// A trigger firing now and then every given number of minutes
        /// </summary>
        public static Trigger MakeMinutelyTrigger(int intervalInMinutes)
        {
            return new Trigger { StartTimeUtc = DateTime.UtcNow, Interval = TimeSpan.FromMinutes(intervalInMinutes) };
        }
    }

    /// <summary>
    /// The scheduler
    /// </summary>
    public interface IScheduler
    {
        /// <summary>
        /// Starts firing triggers
        /// </summary>
        void Start();
        /// <summary>
        /// Schedules the job with the trigger
        /// </summary>
        DateTime ScheduleJob(JobDetail jobDetail, Trigger trigger);
        /// <summary>
        /// Removes the trigger, and its job when it has no other trigger
        /// </summary>
        /// <returns>False when no such trigger was scheduled</returns>
        bool UnscheduleJob(string triggerName, string groupName);
        /// <summary>
        /// Stops the scheduler
        /// </summary>
        void Shutdown(bool waitForJobsToComplete);
    }

    /// <summary>
    /// Quartz 3 job that creates and runs the 1.x job whose type is in its data
    /// </summary>
    class JobAdapter : Q.IJob
    {
        public Task Execute(Q.IJobExecutionContext context)
        {
            ((IJob)Activator.CreateInstance((Type)context.JobDetail.JobDataMap["type"], true)).Execute(new JobExecutionContext());
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// IScheduler handing on to a Quartz 3 scheduler
    /// </summary>
    class Scheduler : IScheduler
    {
        private Q.IScheduler _scheduler;

        public Scheduler(Q.IScheduler scheduler)
        {
            _scheduler = scheduler;
        }

        public void Start()
        {
            _scheduler.Start().GetAwaiter().GetResult();
        }

        public DateTime ScheduleJob(JobDetail jobDetail, Trigger trigger)
        {
            IJobDetail job = JobBuilder.Create<JobAdapter>().WithIdentity(jobDetail.Name, jobDetail.Group)
                .UsingJobData(new JobDataMap { { "type", jobDetail.JobType } }).Build();
            ITrigger quartzTrigger = TriggerBuilder.Create().WithIdentity(trigger.Name).StartAt(trigger.StartTimeUtc)
                .WithSimpleSchedule(x => x.WithInterval(trigger.Interval).RepeatForever()).Build();
            return _scheduler.ScheduleJob(job, quartzTrigger).GetAwaiter().GetResult().UtcDateTime;
        }

        public bool UnscheduleJob(string triggerName, string groupName)
        {
            return _scheduler.UnscheduleJob(new TriggerKey(triggerName, groupName)).GetAwaiter().GetResult();
        }

        public void Shutdown(bool waitForJobsToComplete)
        {
            _scheduler.Shutdown(waitForJobsToComplete).GetAwaiter().GetResult();
        }
    }
}

namespace Quartz.Impl
{
    /// <summary>
    /// Gives the scheduler
    /// </summary>
    public class StdSchedulerFactory
    {
        /// <summary>
        /// Gets the scheduler
        /// </summary>
        public IScheduler GetScheduler()
        {
            return new Scheduler(new Q.Impl.StdSchedulerFactory().GetScheduler().GetAwaiter().GetResult());
        }
    }
}

namespace Quartz.Util
{
}
