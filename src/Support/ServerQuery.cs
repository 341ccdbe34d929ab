namespace Support
{
    using System;
    using System.Text;
    using MOHAAC;

    /// <summary>
    /// Reads the player's character id and user name from the game process. Where they stand in
    /// its memory is read by ReadSettings from ServerQuery.cfg (CharacterIdAddress, UserNameAddress);
    /// without them nothing is read.
    /// </summary>
    public sealed class ServerQuery
    {
        private long _characterIdAddress;
        private long _userNameAddress;
        private int _processId;

        public void ReadSettings()
        {
            Config config = new Config { cfgFile = "ServerQuery.cfg" };
            long.TryParse(config.GetValue("CharacterIdAddress"), out _characterIdAddress);
            long.TryParse(config.GetValue("UserNameAddress"), out _userNameAddress);
        }

        /// <summary>
        /// The character id in the given process, 0 when it cannot be read.
        /// </summary>
        public int GetCharacterID(int processId)
        {
            _processId = processId;
            byte[] data = _characterIdAddress == 0 ? null : GameMemory.Read(processId, _characterIdAddress, 4);
            return data == null ? 0 : BitConverter.ToInt32(data, 0);
        }

        /// <summary>
        /// The user name in the process last asked for a character id, empty when it cannot be read.
        /// </summary>
        public string ReadUserName()
        {
            byte[] data = _userNameAddress == 0 ? null : GameMemory.Read(_processId, _userNameAddress, 32);
            return data == null ? string.Empty : Encoding.ASCII.GetString(data).Split('\0')[0];
        }
    }
}
