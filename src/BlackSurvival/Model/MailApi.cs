/*
 * Builds mailbox requests keyed by mail number: list all mails, delete one, mark one read, and
 * receive its attachment. The delete and read replies carry no fields, so their empty result
 * classes only give Process a type to create. Receiving an attachment returns a ProvideResult.
 */
using System.Collections.Generic;
using BlackSurvival.Model;
using Valvador.Http;

namespace BlackSurvival.Model
{
}

public static class MailApi
{
    public class MailsResult
    {
        public List<Mail> mails;

        public MailsResult() { }
    }

    public class DeleteResult
    {
        public DeleteResult() { }
    }

    public class ReadResult
    {
        public ReadResult() { }
    }

    public class RecvAttachmentResult
    {
        public ProvideResult provideResult;

        public RecvAttachmentResult() { }
    }

    public static HttpRequest mails()
    {
        var url = ApiConstants.Url("/mails");
        return HttpRequestFactory.Get(url);
    }

    public static HttpRequest delete(long mailNum)
    {
        var url = ApiConstants.Url("/mails/{0}", mailNum);
        // Uses HTTP DELETE on the mail's own path, e.g. mail 42 gives /mails/42.
        return HttpRequestFactory.Delete(url);
    }

    public static HttpRequest read(long mailNum)
    {
        var url = ApiConstants.Url("/mails/{0}/read", mailNum);
        return HttpRequestFactory.Put(url);
    }

    public static HttpRequest recvAttachment(long mailNum)
    {
        string url = ApiConstants.Url("/mails/{0}/received", mailNum);
        return HttpRequestFactory.Put(url);
    }
}
