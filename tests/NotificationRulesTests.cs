/*
 * Points LastCollectionUsed at a fresh collection id, adds three notifications through
 * NotifierHelper and reads them back from that collection's stored list. Afterwards it removes the
 * collection and restores the earlier id.
 */
using System;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Helpers;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The notification center keeps each message once per collection, counting repeats.
    /// </summary>
    [Collection("Engine")]
    public class NotificationRulesTests
    {
        [Fact]
        public void ARepeatedMessageRaisesTheCountOfItsFirstEntry()
        {
            var configuration = RulesTestEnvironment.Configuration;
            var collectionBefore = configuration.LastCollectionUsed;
            var collection = Guid.NewGuid().ToString();
            try
            {
                configuration.LastCollectionUsed = collection;
                var first = new NotificationEntity { Message = "Scan finished", Type = NotificationType.Information, Count = 1 };

                NotifierHelper.AddNotification(first);
                NotifierHelper.AddNotification(new NotificationEntity { Message = "Scan failed", Type = NotificationType.Error, Count = 1 });
                // This has the same message as the first but another type, and it is not stored
                // again. The first entry's Count goes to 2 and keeps the Information type, and the
                // order stays first-seen.
                NotifierHelper.AddNotification(new NotificationEntity { Message = "Scan finished", Type = NotificationType.Warning, Count = 1 });

                var stored = configuration.GetCollectionDate(collection).Notifications;
                Assert.Equal(new[] { "Scan finished", "Scan failed" }, stored.Select(n => n.Message));
                Assert.Equal(2, stored[0].Count);
                Assert.Equal(NotificationType.Information, stored[0].Type);
            }
            finally
            {
                configuration.CollectionDates.Remove(collection);
                configuration.LastCollectionUsed = collectionBefore;
            }
        }
    }
}
