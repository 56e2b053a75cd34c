using UnityEngine;
using ApiResponse;
using SimpleJSON;

public static class ApiParser
{

    public static bool Parse(string jsonString, ref RawApiResponse response)
    {
       
        JSONNode rawObject = SimpleJSON.JSON.Parse(jsonString);
        
        Debug.Log(rawObject);

        if(rawObject == null)
        {
            return false;
        }

        response.OperationResult = rawObject["OperationResult"].AsBool;
        response.AuthenticatedUser = rawObject["AuthenticatedUser"].AsBool;

        if(!response.OperationResult || !response.AuthenticatedUser) // Username or password failed login test
        {
            return true;
        }

        response.SiteUrl = rawObject["SiteUrl"].Value;

        response.Messages = new MessagesWrapper();
        JSONNode messages = rawObject["Messages"];
        JSONArray messagesList = messages["MessagesList"].AsArray;
        if(messagesList!= null)
        {
            response.Messages.MessagesList = new MessageItem[messagesList.Count];
            for (int i = 0; i< response.Messages.MessagesList.Length; i++)
            {
                JSONNode msg = messagesList[i];
                
                MessageItem item = new MessageItem();
                item.Sequence = msg[0].AsInt;
                item.Message = msg[1].Value;
                item.MessageType = msg[2].AsInt;

                response.Messages.MessagesList[i] = item;
            }
        }

        JSONArray categories = rawObject["Categories"].AsArray;
        if(categories!= null)
        {
            response.Categories = new string[categories.Count];
            for (int i = 0; i< response.Categories.Length; i++)
            {
                response.Categories[i] = categories[i].Value;
            }
        }

        JSONArray designs = rawObject["Designs"].AsArray;
        if(designs != null)
        {
            response.Designs = new DesignItem[designs.Count];

            for (int i =0; i< response.Designs.Length; i++)
            {
                JSONNode designNode = designs[i];

                DesignItem item = new DesignItem();
                response.Designs[i] = item;

                if(designNode == null)
                    continue;

                item.Id = designNode["Id"].Value;
                item.IdAlternative = designNode["IdAlternative"].Value;
                item.FileName = designNode["FileName"].Value;
                item.FileDesc = designNode["FileDesc"].Value;
                item.FileSize = designNode["FileSize"].Value;
                item.Category = designNode["Category"].Value;
                item.FilePriceCurrency = designNode["FilePriceCurrency"].Value;
                item.FilePriceValue = designNode["FilePriceValue"].AsFloat;
                item.UploadedDateTime = designNode["UploadedDateTime"].Value;
                item.BoxDimensionLength = designNode["BoxDimensionLength"].AsFloat;
                item.BoxDimensionWidth = designNode["BoxDimensionWidth"].AsFloat;
                item.BoxDimensionHeight = designNode["BoxDimensionHeight"].AsFloat;
                item.BoxDimensionThickness = designNode["BoxDimensionThickness"].AsFloat;
                item.FileNote = designNode["FileNote"].Value;
                item.IsParametric= designNode["IsParametric"].AsBool;
                item.FacebookPostUrl = designNode["FacebookPostUrl"].Value;
                item.Uri2Thumbview = designNode["Uri2Thumbview"].Value;
                item.Uri2FMBX = designNode["Uri2FMBX"].Value;
                item.DesignStatus = designNode["DesignStatus"].AsInt;
                item.Version = designNode["Version"].AsInt;

                JSONArray slider = designNode["SliderResources"].AsArray;
                if(slider!= null)
                {
                    item.SliderResources = new ImageSlide[slider.Count];
                    for (int j =0; j< item.SliderResources.Length; j++)
                    {
                        ImageSlide res = new ImageSlide();
                        JSONNode resNode = slider[j];

                        res.FileDesc = resNode["FileDesc"].Value;
                        res.FileDescEn = resNode["FileDescEn"].Value;
                        res.ID = resNode["ID"].Value;
                        res.HandlerForThumbview = resNode["HandlerForThumbview"].Value;
                        res.HandlerForImage = resNode["HandlerForImage"].Value;

                        item.SliderResources[j] = res;
                    }
                }

                item.Uri2AndroidAB = designNode["Uri2AndroidAB"].Value;
                item.Uri2IosAB = designNode["Uri2IosAB"].Value;
                item.Uri2PcAB = designNode["Uri2PcAB"].Value;
                item.Uri2WebAB = designNode["Uri2WebAB"].Value;
                item.YouTube = designNode["YouTube"].Value;
                item.Favorite = designNode["Favorite"].AsBool;

#if UNITY_IOS
                item.UriCurrentPlatformAB= item.Uri2IosAB;
#elif UNITY_WEBGL
                item.UriCurrentPlatformAB= item.Uri2WebAB;
#elif UNITY_STANDALONE
                item.UriCurrentPlatformAB= item.Uri2PcAB;
#else
                item.UriCurrentPlatformAB= item.Uri2AndroidAB;
#endif
            }
        }

        return true;
    }
}
