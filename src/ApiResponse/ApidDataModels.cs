/*
 * Serializable containers that ApiParser fills from the server's JSON reply.
 */
using UnityEngine;
using SimpleJSON;


namespace ApiResponse
{
    [System.Serializable]
    public class RawApiResponse
    {
        /// <summary>
        /// When this or AuthenticatedUser is false, ApiParser returns early and leaves SiteUrl,
        /// Messages, Designs and Categories unset.
        /// </summary>
        public bool OperationResult;
        public string SiteUrl;
        public bool AuthenticatedUser;


        public MessagesWrapper Messages;           //OPTIONAL

        /// <summary>
        /// Also stays null when the reply has no Designs array.
        /// </summary>
        public DesignItem[] Designs;               //OPTIONAL
        public string[] Categories;
    }

    #region Sub classes of RawDesignModel

    [System.Serializable]
    public class MessagesWrapper
    {
        public MessageItem[] MessagesList;
    }

    [System.Serializable]
    public class MessageItem
    {
       public int Sequence;
       public string Message;
       public int MessageType;
    }

    #endregion
}
