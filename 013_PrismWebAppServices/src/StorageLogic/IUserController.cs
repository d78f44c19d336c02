/*
 * User store contract. It converts obj and dobject values into user models, creates the default
 * administrator from a name and password, pages through users by search term with offset and
 * count, and looks users up by id, email or name.
 */
using System.Collections.Generic;
using System.Dynamic;

namespace Prism.Web.AppServices.StorageLogic
{
    public interface IUserController
    {
        IUserModel Convert(obj o);
        IUserModel Convert(dobject o);
        IUserModel CreateDefaultAdminUser(string username, string password);
        IEnumerable<IUserModel> Search(string term, int offset, int count);
        int Count();
        IEnumerable<IUserModel> Get(string term, int offset, int count);
        void Delete(string id);
        void Update(IUserModel user);
        IUserModel AddUser(IUserModel user);
        IUserModel TryGet(string id);
        IUserModel TryGetByEmail(string email);
        IUserModel TryGetByName(string username);
    }
}
