// Stand-in for Fusion's ShutdownReason (the networking engine).
namespace Fusion
{
    public enum ShutdownReason
    {
        Ok,
        Error,
        IncompatibleConfiguration,
        ServerInRoom,
        DisconnectedByPluginLogic,
        GameClosed,
        GameNotFound,
        MaxCcuReached,
        InvalidRegion,
        GameIdAlreadyExists,
        GameIsFull,
        InvalidAuthentication,
        CustomAuthenticationFailed,
        AuthenticationTicketExpired,
        PhotonCloudTimeout,
        ConnectionTimeout,
        OperationTimeout,
        OperationCanceled,
        AlreadyRunning,
        InvalidArguments,
        HostMigration
    }
}
