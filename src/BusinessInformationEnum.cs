/// <summary>
/// Keys for stored values: API, auth and collection keys, device id, and previous and next media.
/// </summary>
public enum BusinessInformationEnum
{
    ApiKey,
    AuthKey,
    CollectionKey,
    Api,
    DeviceId,
    PreviousMedia,
    NextMedia
}
