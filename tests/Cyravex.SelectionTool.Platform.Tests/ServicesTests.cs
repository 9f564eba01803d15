/*
 * Exercises two platform services end to end, plus two more over Catalogue's shared data. The
 * notification test puts a filtered observer and a throwing observer on one
 * CloudNotificationService. It then publishes four pushes that differ in action type and receiver,
 * and counts both the deliveries and the errors the service reports through
 * NotificationServiceError. The exchange test writes an industry configuration XML file to the
 * temp folder and reads it back, first through IndustryConfigurationService.Deserialze and then
 * through the app component. It registers the service in the static Catalogue.Container before
 * building the components, and that registration stays in place for later tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Logging;
using Cyravex.Runtime.Serialization;
using Cyravex.SelectionTool.Platform.CloudNotification;
using Cyravex.SelectionTool.Platform.CloudNotification.Models;
using Cyravex.SelectionTool.Platform.Data.XmlService;
using Cyravex.SelectionTool.Platform.Product;
using Cyravex.SelectionTool.Platform.Services;
using Cyravex.SelectionTool.Platform.Siemens.IndustryConfiguration;
using Microsoft.Practices.Unity;
using Xunit;
using static Cyravex.TstCloud.Business.Web.Models.Enums;

namespace Cyravex.SelectionTool.Platform.Tests
{
    /// <summary>
    /// The services the program registers from 035 for the cloud push channel and the industry
    /// configuration exchange. Writing an exchange file takes the culture of the locale component,
    /// which is not written yet.
    /// </summary>
    public class ServicesTests
    {
        [Fact]
        public void CloudNotifications_ReachTheObserversOfTheirTypeWhenAddressedToThisConnection()
        {
            using (var service = new CloudNotificationService())
            {
                // received collects the pushes that reach the filtered observer; errors collects
                // what the service reports for the throwing observer.
                var received = new List<CloudProjectPush>();
                var errors = new List<CloudNotificationServiceException>();
                // Held in a variable so that the same delegate goes to Subscribe and later to
                // Unsubscribe.
                Action<CloudProjectPush> notify = received.Add;
                service.NotificationServiceError += errors.Add;
                // The predicate lets only ReleaseProject pushes through to this observer, so the
                // second push never lands in received.
                service.Subscribe(notify, push => push.ActionType == CloudProjectActionType.ReleaseProject);
                // Throws for every push it gets, so errors counts exactly the pushes delivered to
                // CloudProjectPush observers; the test also needs Publish to report these
                // exceptions rather than let them escape.
                service.Subscribe<CloudProjectPush>(push => throw new InvalidOperationException());

                service.Publish(new CloudProjectPush { ActionType = CloudProjectActionType.ReleaseProject, ReceiverId = service.GetConnectionId(), SenderId = "other" });
                service.Publish(new CloudProjectPush { ActionType = CloudProjectActionType.RequestProjectToRelease });
                // Carries another receiver id, so it is not delivered to this connection's
                // observers.
                service.Publish(new CloudProjectPush { ActionType = CloudProjectActionType.ReleaseProject, ReceiverId = "someone else" });
                service.Unsubscribe(notify);
                service.Publish(new CloudProjectPush { ActionType = CloudProjectActionType.ReleaseProject });

                // Only the first push passes both the receiver check and the filter while notify
                // is subscribed; the fourth push comes after Unsubscribe.
                Assert.Equal("other", received.Single().SenderId);
                // The test expects three errors: pushes carrying this connection's id or no
                // receiver reach the throwing observer, and the one addressed to "someone else"
                // does not.
                Assert.Equal(3, errors.Count);
            }
        }

        [Fact]
        public void ExchangeFile_GivesTheSavedSolutionAndTheCaller_ToTheServiceAndTheAppComponent()
        {
            // A fresh GUID name keeps separate runs from sharing one file.
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            // The third argument comes back as the caller's "name" attribute, and the action type
            // comes back as its first attribute.
            var caller = IndustryConfigurationFactory.CreateCallerElement(IndustryConfigurationValues.Caller.AttributeValues.ActionTypes.Edit, "en", "Sizer", "2");
            var business = new IndustryConfigurationFactory().CreateBusinessElement(IndustryConfigurationValues.CheckStates.Succeeded).ToXElement();
            // The serialized SmallProject travels inside the business element as save data, and
            // Deserialze turns that save data back into a graph.
            business.Add(new PrivateElement(new SaveDataElement(SerializationHelper.Serialize(SmallProject.Create()))).ToXElement());
            new XElement("industryConfiguration", caller.ToXElement(), business).Save(file);

            // Returns the solution graph and hands out the caller element's attributes as
            // key/value pairs.
            var graph = new IndustryConfigurationService().Deserialze(file, out var callerAttributes);
            Assert.Equal("PLC_1", graph.GetDevices().Single().Name);
            Assert.Contains(new KeyValuePair<string, string>("name", "Sizer"), callerAttributes);

            Catalogue.Container.RegisterType<IIndustryConfigurationService, IndustryConfigurationService>(new ContainerControlledLifetimeManager());
            // The component takes the file path inside a string array; with the empty array below
            // it stays inactive.
            var started = new SiemensIndustryConfigurationAppComponent(new[] { file });
            Assert.True(started.IsActive && started.HasValues);
            Assert.Equal("Edit", started.CallerAttributes.First().Value);
            var notStarted = new SiemensIndustryConfigurationAppComponent(new string[0]);
            Assert.False(notStarted.IsActive || notStarted.HasValues);

            // Overwrites the file with a business element that has neither caller nor save data,
            // and Deserialze rejects that with ArgumentNullException.
            System.IO.File.WriteAllText(file, "<industryConfiguration><business /></industryConfiguration>");
            Assert.Throws<ArgumentNullException>(() => new IndustryConfigurationService().Deserialze(file, out callerAttributes));
        }

        /// <summary>
        /// Without a solution graph the modules of a device are a single null.
        /// </summary>
        [Fact]
        public void ModulesOfADevice_WithoutAGraph_AreASingleNull()
        {
            var graph = SmallProject.Create();
            // Single also asserts that SmallProject holds exactly one device.
            var device = graph.GetDevices().Single();

            Assert.Equal(new string[] { null }, new ProductApplicationService(Catalogue.Database, Catalogue.Products).GetModules(device, null));
        }

        /// <summary>
        /// The recommendations of several sources skip an empty source: the S7-1500's targets are
        /// offered.
        /// </summary>
        [Fact]
        public void RecommendationsOfSeveralSources_SkipAnEmptySource()
        {
            var recommendations = new RecommendationXmlService(Catalogue.Resources, Catalogue.Container.Resolve<ILogger>());
            // Polls for up to 10000 ms until the XML service has recommendations, and fails the
            // test if none appear in time.
            Assert.True(System.Threading.SpinWait.SpinUntil(() => recommendations.GetRecommendations().Any(), 10000));
            var service = new RecommendationService(Catalogue.Products, recommendations);
            var graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "Line 1");

            // The known identifier is passed next to an empty string, and the result must still
            // hold that identifier's recommendations.
            Assert.NotEmpty(service.GetRecommendationForIdentifiables(new[] { "S7_1500", "" }, graph).ToList());
        }
    }
}
