// Stand-in for the Bmob C# SDK (not Bmob's code): the calls the game makes, with the same shapes. Each call goes to the
// local server stand-in (BmobServer.cs) and runs its callback at once. Rows move in and out of table objects through
// IBmobWritable's readFields and write.
using System;
using System.Collections.Generic;
using cn.bmob.exception;
using cn.bmob.http;
using cn.bmob.io;
using cn.bmob.response;
using UnityEngine;

namespace cn.bmob.exception
{
    public class BmobException : Exception
    {
        public BmobException(string message) : base(message) { }
    }
}

namespace cn.bmob.response
{
    public class QueryCallbackData<T>
    {
        public List<T> results { get; set; } = new List<T>();
    }

    public class UpdateCallbackData { }

    public class UploadCallbackData { }
}

namespace cn.bmob.io
{
    /// <summary>The columns of one row, read by readFields.</summary>
    public class BmobInput
    {
        internal readonly Dictionary<string, object> row;

        internal BmobInput(Dictionary<string, object> row) { this.row = row; }

        public string getString(string column)
        {
            object v;
            return row.TryGetValue(column, out v) && v != null ? Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture) : null;
        }

        public int getInt(string column)
        {
            object v;
            return row.TryGetValue(column, out v) && v != null ? Convert.ToInt32(v, System.Globalization.CultureInfo.InvariantCulture) : 0;
        }
    }

    /// <summary>The columns that write puts; null values are left out.</summary>
    public class BmobOutput
    {
        internal readonly Dictionary<string, object> row = new Dictionary<string, object>();

        public void Put(string column, object value)
        {
            if (value != null) row[column] = value;
        }
    }

    /// <summary>Named by the SDK's operator interface only.</summary>
    public class BmobRelation<T> where T : BmobTable
    {
    }

    public abstract class BmobTable : IBmobWritable
    {
        public string objectId { get; set; }
        public string createdAt { get; set; }
        public string updatedAt { get; set; }

        public abstract string _type { get; }

        public virtual void readFields(BmobInput input)
        {
            objectId = input.getString("objectId");
            createdAt = input.getString("createdAt");
            updatedAt = input.getString("updatedAt");
        }

        public virtual void write(BmobOutput output, bool all) { }
    }

    public class BmobUser : BmobTable
    {
        public string username { get; set; }
        public string password { get; set; }
        public string email { get; set; }
        public string sessionToken { get; set; }

        public override string _type { get { return "_User"; } }

        public override void readFields(BmobInput input)
        {
            base.readFields(input);
            username = input.getString("username");
            email = input.getString("email");
            sessionToken = input.getString("sessionToken");
        }

        public override void write(BmobOutput output, bool all)
        {
            base.write(output, all);
            output.Put("username", username);
            output.Put("password", password);
            output.Put("email", email);
        }
    }

    /// <summary>Equality conditions on columns.</summary>
    public class BmobQuery
    {
        internal readonly Dictionary<string, object> where = new Dictionary<string, object>();

        public BmobQuery WhereEqualTo(string column, object value)
        {
            where[column] = value;
            return this;
        }
    }
}

namespace cn.bmob.api
{
    /// <summary>The SDK's component; every call is answered by the server stand-in.</summary>
    public class BmobUnity : MonoBehaviour
    {
        public void Signup<T>(T user, BmobCallback<T> callback) where T : BmobUser, new()
        {
            Call(callback, () =>
            {
                var output = new BmobOutput();
                user.write(output, true);
                return Read<T>(BmobServer.Signup(output.row));
            });
        }

        public void Login<T>(string username, string pwd, BmobCallback<T> callback) where T : BmobUser, new()
        {
            Call(callback, () => Read<T>(BmobServer.Login(username, pwd)));
        }

        public void UpdateUser(string objectId, BmobUser data, string sessionToken, BmobCallback<UpdateCallbackData> callback)
        {
            Call(callback, () =>
            {
                var output = new BmobOutput();
                data.write(output, false);
                BmobServer.UpdateUser(objectId, sessionToken, output.row);
                return new UpdateCallbackData();
            });
        }

        public void Find<T>(string tablename, BmobQuery query, BmobCallback<QueryCallbackData<T>> callback) where T : BmobTable, new()
        {
            Call(callback, () =>
            {
                var data = new QueryCallbackData<T>();
                foreach (var row in BmobServer.Find(tablename, query.where)) data.results.Add(Read<T>(row));
                return data;
            });
        }

        public void FileUpload(string localPath, BmobCallback<UploadCallbackData> callback)
        {
            Call(callback, () =>
            {
                var name = System.IO.Path.GetFileName(localPath);
                BmobServer.Upload(name, System.IO.File.ReadAllBytes(localPath));
                return new UploadCallbackData();
            });
        }

        private static T Read<T>(Dictionary<string, object> row) where T : BmobTable, new()
        {
            var t = new T();
            t.readFields(new BmobInput(row));
            return t;
        }

        private static void Call<T>(BmobCallback<T> callback, Func<T> request)
        {
            T response;
            try
            {
                response = request();
            }
            catch (BmobException e)
            {
                callback(default(T), e);
                return;
            }
            catch (System.IO.IOException e)
            {
                callback(default(T), new BmobException(e.Message));
                return;
            }
            callback(response, null);
        }
    }
}
