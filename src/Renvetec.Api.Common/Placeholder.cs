namespace Renvetec.Api.Common { }
